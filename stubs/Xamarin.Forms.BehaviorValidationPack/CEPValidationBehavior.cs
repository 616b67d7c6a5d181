// Stand-in for Xamarin.Forms.BehaviorValidationPack's CEPValidationBehavior: a CEP (Brazilian
// postal code) is valid when it has 8 digits, with or without the mask's "-".
namespace Xamarin.Forms.BehaviorValidationPack
{
    public class CEPValidationBehavior : ValidityMarker
    {
        protected override bool IsValid(string text)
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
