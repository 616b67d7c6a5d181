// Stand-in for Xamarin.Forms.BehaviorValidationPack's NumberValidationBehavior: the text is valid
// when it holds only digits and punctuation (a mask's "(", ")", "-", "." and "/", an IP
// address's dots), so it sits beside a MaskedBehavior on the same Entry.
namespace Xamarin.Forms.BehaviorValidationPack
{
    public class NumberValidationBehavior : Behavior<Entry>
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
            foreach (char c in text)
                if (!char.IsDigit(c) && !char.IsPunctuation(c))
                    return false;
            return true;
        }
    }
}
