// Stand-in for Xamarin.Forms.BehaviorValidationPack's MaskedBehavior: as the user types in the
// Entry, the text is rewritten through Mask, where 'X' takes the next character typed and every
// other character is the mask's own punctuation.
namespace Xamarin.Forms.BehaviorValidationPack
{
    public class MaskedBehavior : Behavior<Entry>
    {
        public string Mask { get; set; }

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
            string masked = ApplyMask(args.NewTextValue);
            if (masked != args.NewTextValue)
                entry.Text = masked;
        }

        // The characters typed are the text less the mask's punctuation; they fill the 'X' places
        // in order, a punctuation character is written when a typed character follows it, and what
        // is typed beyond the mask is cut off.
        string ApplyMask(string text)
        {
            if (string.IsNullOrEmpty(Mask) || string.IsNullOrEmpty(text))
                return text;

            var typed = new System.Text.StringBuilder();
            foreach (char c in text)
                if (!IsPunctuationOfMask(c))
                    typed.Append(c);

            var result = new System.Text.StringBuilder();
            int next = 0;
            foreach (char m in Mask)
            {
                if (next >= typed.Length)
                    break;
                if (m == 'X')
                    result.Append(typed[next++]);
                else
                    result.Append(m);
            }
            return result.ToString();
        }

        bool IsPunctuationOfMask(char c)
        {
            return c != 'X' && Mask.IndexOf(c) >= 0;
        }
    }
}
