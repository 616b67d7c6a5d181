// Stand-in for DevExpress.XamarinForms.Editors.TextEdit, with the properties that
// BaseTitularPagadorView.xaml and BaseTitularCartaoView.xaml set. It wraps a real Xamarin.Forms
// Entry: what the user types there comes back through the bindable Text (two-way by default), and
// a Text set by the view model is shown there. Mask is applied as the user types ('0' = a digit); the
// entry shows the masked text, Text keeps the value without the mask's literals (the digits typed).
using System.Linq;
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Editors
{
    public enum BoxMode
    {
        Filled,
        Outlined
    }

    public enum ClearIconVisibility
    {
        Auto,
        Never,
        Always
    }

    public class TextEdit : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(TextEdit), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((TextEdit)b).OnTextPropertyChanged((string)n));

        public static readonly BindableProperty MaskProperty = BindableProperty.Create(
            nameof(Mask), typeof(string), typeof(TextEdit), null,
            propertyChanged: (b, o, n) => ((TextEdit)b).OnTextPropertyChanged(((TextEdit)b).Text));

        public static readonly BindableProperty BoxModeProperty = BindableProperty.Create(
            nameof(BoxMode), typeof(BoxMode), typeof(TextEdit), BoxMode.Outlined,
            propertyChanged: (b, o, n) => ((TextEdit)b).UpdateBox());

        public static readonly BindableProperty KeyboardProperty = BindableProperty.Create(
            nameof(Keyboard), typeof(Keyboard), typeof(TextEdit), Keyboard.Default,
            propertyChanged: (b, o, n) => ((TextEdit)b).editor.Keyboard = (Keyboard)n);

        public static readonly BindableProperty TextHorizontalAlignmentProperty = BindableProperty.Create(
            nameof(TextHorizontalAlignment), typeof(TextAlignment), typeof(TextEdit), TextAlignment.Start,
            propertyChanged: (b, o, n) => ((TextEdit)b).editor.HorizontalTextAlignment = (TextAlignment)n);

        public static readonly BindableProperty StartIconProperty = BindableProperty.Create(
            nameof(StartIcon), typeof(ImageSource), typeof(TextEdit), null,
            propertyChanged: (b, o, n) => ((TextEdit)b).UpdateStartIcon());

        public static readonly BindableProperty HasErrorProperty = BindableProperty.Create(
            nameof(HasError), typeof(bool), typeof(TextEdit), false,
            propertyChanged: (b, o, n) => ((TextEdit)b).UpdateBottomText());

        public static readonly BindableProperty LabelTextProperty = BindableProperty.Create(
            nameof(LabelText), typeof(string), typeof(TextEdit), null,
            propertyChanged: (b, o, n) => ((TextEdit)b).UpdateLabel());

        public static readonly BindableProperty HelpTextProperty = BindableProperty.Create(
            nameof(HelpText), typeof(string), typeof(TextEdit), null,
            propertyChanged: (b, o, n) => ((TextEdit)b).UpdateBottomText());

        public static readonly BindableProperty ErrorTextProperty = BindableProperty.Create(
            nameof(ErrorText), typeof(string), typeof(TextEdit), null,
            propertyChanged: (b, o, n) => ((TextEdit)b).UpdateBottomText());

        // -1: not set, the inner controls keep their platform's default size.
        public static readonly BindableProperty TextFontSizeProperty = BindableProperty.Create(
            nameof(TextFontSize), typeof(double), typeof(TextEdit), -1d,
            propertyChanged: (b, o, n) => { if ((double)n > 0) ((TextEdit)b).editor.FontSize = (double)n; });

        public static readonly BindableProperty LabelFontSizeProperty = BindableProperty.Create(
            nameof(LabelFontSize), typeof(double), typeof(TextEdit), -1d,
            propertyChanged: (b, o, n) => { if ((double)n > 0) ((TextEdit)b).label.FontSize = (double)n; });

        public static readonly BindableProperty ClearIconVisibilityProperty = BindableProperty.Create(
            nameof(ClearIconVisibility), typeof(ClearIconVisibility), typeof(TextEdit), ClearIconVisibility.Auto,
            propertyChanged: (b, o, n) => ((TextEdit)b).UpdateClearIcon());

        readonly Label label;
        readonly Frame box;
        readonly Image startIcon;
        readonly Entry editor;
        readonly Button clearIcon;
        readonly Label bottomLabel;

        public TextEdit()
        {
            label = new Label { IsVisible = false };
            startIcon = new Image { IsVisible = false, WidthRequest = 24, HeightRequest = 24 };
            editor = new Entry { HorizontalOptions = LayoutOptions.FillAndExpand, HorizontalTextAlignment = TextAlignment.Start };
            editor.TextChanged += (s, e) => OnEditorTextChanged();
            clearIcon = new Button { Text = "\u2715", IsVisible = false };
            clearIcon.Clicked += (s, e) => Text = string.Empty;
            bottomLabel = new Label { IsVisible = false };
            box = new Frame
            {
                HasShadow = false,
                Padding = new Thickness(4, 0),
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { startIcon, editor, clearIcon }
                }
            };
            Content = new StackLayout { Spacing = 0, Children = { label, box, bottomLabel } };
            UpdateBox();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Mask
        {
            get => (string)GetValue(MaskProperty);
            set => SetValue(MaskProperty, value);
        }

        public BoxMode BoxMode
        {
            get => (BoxMode)GetValue(BoxModeProperty);
            set => SetValue(BoxModeProperty, value);
        }

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }

        public TextAlignment TextHorizontalAlignment
        {
            get => (TextAlignment)GetValue(TextHorizontalAlignmentProperty);
            set => SetValue(TextHorizontalAlignmentProperty, value);
        }

        public ImageSource StartIcon
        {
            get => (ImageSource)GetValue(StartIconProperty);
            set => SetValue(StartIconProperty, value);
        }

        public bool HasError
        {
            get => (bool)GetValue(HasErrorProperty);
            set => SetValue(HasErrorProperty, value);
        }

        public string LabelText
        {
            get => (string)GetValue(LabelTextProperty);
            set => SetValue(LabelTextProperty, value);
        }

        public string HelpText
        {
            get => (string)GetValue(HelpTextProperty);
            set => SetValue(HelpTextProperty, value);
        }

        public string ErrorText
        {
            get => (string)GetValue(ErrorTextProperty);
            set => SetValue(ErrorTextProperty, value);
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double TextFontSize
        {
            get => (double)GetValue(TextFontSizeProperty);
            set => SetValue(TextFontSizeProperty, value);
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double LabelFontSize
        {
            get => (double)GetValue(LabelFontSizeProperty);
            set => SetValue(LabelFontSizeProperty, value);
        }

        public ClearIconVisibility ClearIconVisibility
        {
            get => (ClearIconVisibility)GetValue(ClearIconVisibilityProperty);
            set => SetValue(ClearIconVisibilityProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == IsEnabledProperty.PropertyName)
            {
                editor.IsEnabled = IsEnabled;
                clearIcon.IsEnabled = IsEnabled;
                UpdateClearIcon();
            }
        }

        // The view model (or the clear icon) set Text: show it masked in the entry.
        void OnTextPropertyChanged(string text)
        {
            string masked = ApplyMask(text, Mask);
            if (editor.Text != masked)
                editor.Text = masked;
            UpdateClearIcon();
        }

        // The user typed in the entry: mask what was typed and hand on its digits to Text.
        void OnEditorTextChanged()
        {
            string masked = ApplyMask(editor.Text, Mask);
            if (masked != editor.Text)
            {
                editor.Text = masked;
                return;
            }
            Text = string.IsNullOrEmpty(Mask) || masked == null ? masked : new string(masked.Where(char.IsDigit).ToArray());
        }

        // '0' in the mask takes the next digit typed; any other mask character is a literal that
        // is written when a digit follows it. Characters that are not digits are dropped and
        // digits beyond the mask are cut off.
        static string ApplyMask(string text, string mask)
        {
            if (string.IsNullOrEmpty(mask) || string.IsNullOrEmpty(text))
                return text;

            var digits = new System.Text.StringBuilder();
            foreach (char c in text)
                if (char.IsDigit(c))
                    digits.Append(c);

            var result = new System.Text.StringBuilder();
            int next = 0;
            // Only '0' is a placeholder in this stub. Any other mask character is written as a
            // literal, including '9', 'L' and 'A', which DevExpress masks treat as placeholders.
            // Typed letters are dropped: mask "(00) 0000" with typed "12a34" gives "(12) 34".
            foreach (char m in mask)
            {
                if (next >= digits.Length)
                    break;
                if (m == '0')
                    result.Append(digits[next++]);
                else
                    result.Append(m);
            }
            return result.ToString();
        }

        void UpdateBox()
        {
            box.BackgroundColor = BoxMode == BoxMode.Filled ? Color.FromRgb(0xEE, 0xEE, 0xEE) : Color.Transparent;
            box.BorderColor = BoxMode == BoxMode.Outlined ? Color.Gray : Color.Transparent;
        }

        void UpdateStartIcon()
        {
            startIcon.Source = StartIcon;
            startIcon.IsVisible = StartIcon != null;
        }

        void UpdateLabel()
        {
            label.Text = LabelText;
            label.IsVisible = !string.IsNullOrEmpty(LabelText);
        }

        // Below the box: the error text while HasError is set (in red), otherwise the help text.
        void UpdateBottomText()
        {
            string text = HasError ? ErrorText : HelpText;
            bottomLabel.Text = text;
            bottomLabel.TextColor = HasError ? Color.Red : Color.Default;
            bottomLabel.IsVisible = !string.IsNullOrEmpty(text);
        }

        void UpdateClearIcon()
        {
            switch (ClearIconVisibility)
            {
                case ClearIconVisibility.Always:
                    clearIcon.IsVisible = true;
                    break;
                case ClearIconVisibility.Never:
                    clearIcon.IsVisible = false;
                    break;
                default:
                    // In this stub, Auto shows the clear icon whenever the control is enabled and
                    // Text is not empty, with or without focus. DevExpress shows it under Auto
                    // only while the editor is focused and not empty.
                    clearIcon.IsVisible = IsEnabled && !string.IsNullOrEmpty(Text);
                    break;
            }
        }
    }
}
