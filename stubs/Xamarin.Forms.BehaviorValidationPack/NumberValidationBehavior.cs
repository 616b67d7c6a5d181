// Stand-in for Xamarin.Forms.BehaviorValidationPack's NumberValidationBehavior: the text is valid
// when it holds only digits and punctuation (a mask's "(", ")", "-", "." and "/", an IP
// address's dots), so it sits beside a MaskedBehavior on the same Entry.
namespace Xamarin.Forms.BehaviorValidationPack
{
    public class NumberValidationBehavior : ValidityMarker
    {
        protected override bool IsValid(string text)
        {
            foreach (char c in text)
                if (!char.IsDigit(c) && !char.IsPunctuation(c))
                    return false;
            return true;
        }
    }
}
