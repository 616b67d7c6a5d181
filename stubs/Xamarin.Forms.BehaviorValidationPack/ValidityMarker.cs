// Part of the Xamarin.Forms.BehaviorValidationPack stand-in: what its validation behaviours share, and
// how they show their verdict. While the Entry's text is invalid it is shown in red; once it is valid
// again the Entry's own text colour comes back. An empty Entry is not marked.
namespace Xamarin.Forms.BehaviorValidationPack
{
    public abstract class ValidityMarker : Behavior<Entry>
    {
        bool markedInvalid;
        Color ownColor;

        protected abstract bool IsValid(string text);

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
            var entry = (Entry)sender;
            bool valid = string.IsNullOrEmpty(args.NewTextValue) || IsValid(args.NewTextValue);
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
