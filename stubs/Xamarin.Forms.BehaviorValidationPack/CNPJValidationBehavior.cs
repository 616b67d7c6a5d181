// Stand-in for Xamarin.Forms.BehaviorValidationPack's CNPJValidationBehavior: a CNPJ is valid when,
// without the mask's ".", "/" and "-", it has 14 digits whose last two are its check digits
// (modulo 11 with the weights 5..2,9..2 and 6..2,9..2).
namespace Xamarin.Forms.BehaviorValidationPack
{
    public class CNPJValidationBehavior : ValidityMarker
    {
        protected override bool IsValid(string text)
        {
            string digits = text.Replace(".", "").Replace("/", "").Replace("-", "");
            if (digits.Length != 14)
                return false;
            foreach (char c in digits)
                if (!char.IsDigit(c))
                    return false;

            return CheckDigit(digits, 12) == digits[12] - '0'
                && CheckDigit(digits, 13) == digits[13] - '0';
        }

        // The check digit that follows the first `count` digits.
        static int CheckDigit(string digits, int count)
        {
            int sum = 0;
            int weight = count - 7; // 5 for the first check digit, 6 for the second
            for (int i = 0; i < count; i++)
            {
                sum += (digits[i] - '0') * weight;
                weight = weight == 2 ? 9 : weight - 1;
            }
            int rest = sum % 11;
            return rest < 2 ? 0 : 11 - rest;
        }
    }
}
