// Stand-in for Xamarin.Forms.BehaviorValidationPack's EmailValidationBehavior: valid when the text
// has the shape of an e-mail address (name@domain.tld, no spaces).
using System.Text.RegularExpressions;

namespace Xamarin.Forms.BehaviorValidationPack
{
    public class EmailValidationBehavior : ValidityMarker
    {
        static readonly Regex EmailShape = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s.]+$");

        protected override bool IsValid(string text)
        {
            return EmailShape.IsMatch(text);
        }
    }
}
