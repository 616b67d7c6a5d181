// Part of the Xamarin.Forms.BehaviorValidationPack stand-in: how its validation behaviours show
// their verdict. While the Entry's text is invalid it is shown in red; once it is valid again the
// Entry's own text colour comes back. An empty Entry is not marked.
namespace Xamarin.Forms.BehaviorValidationPack
{
    internal sealed class ValidityMarker
    {
        bool markedInvalid;
        Color ownColor;

        public void Show(Entry entry, string text, System.Func<string, bool> isValid)
        {
            bool valid = string.IsNullOrEmpty(text) || isValid(text);
            if (!valid && !markedInvalid)
            {
                ownColor = entry.TextColor;
                markedInvalid = true;
                entry.TextColor = Color.Red;
            }
            else if (valid && markedInvalid)
            {
                markedInvalid = false;
                entry.TextColor = ownColor;
            }
        }
    }
}
