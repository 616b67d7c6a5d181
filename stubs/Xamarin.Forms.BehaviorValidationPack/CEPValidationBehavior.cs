// Stand-in for Xamarin.Forms.BehaviorValidationPack's CEPValidationBehavior: a CEP (Brazilian
// postal code) is valid when it has 8 digits, with or without the mask's "-".
namespace Xamarin.Forms.BehaviorValidationPack
{
    public class CEPValidationBehavior : Behavior<Entry>
    {
        readonly ValidityMarker marker = new ValidityMarker();

        protected override void OnAttachedTo(Entry entry)
        {
            base.OnAttachedTo(entry);
            entry.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnEntryTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs args)
        {
            marker.Show((Entry)sender, args.NewTextValue, IsValid);
        }

        static bool IsValid(string text)
        {
            string digits = text.Replace("-", "");
            if (digits.Length != 8)
                return false;
            foreach (char c in digits)
                if (!char.IsDigit(c))
                    return false;
            return true;
        }
    }
}
