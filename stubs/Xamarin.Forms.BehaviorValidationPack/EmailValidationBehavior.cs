// Stand-in for Xamarin.Forms.BehaviorValidationPack's EmailValidationBehavior: valid when the text
// has the shape of an e-mail address (name@domain.tld, no spaces).
using System.Text.RegularExpressions;

namespace Xamarin.Forms.BehaviorValidationPack
{
    public class EmailValidationBehavior : Behavior<Entry>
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

        static readonly Regex EmailShape = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");

        static bool IsValid(string text)
        {
            return EmailShape.IsMatch(text);
        }
    }
}
