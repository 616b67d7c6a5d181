// Stand-in for Plugin.InputKit's RadioButton (Plugin.InputKit.Shared.Controls): a round mark and
// its Text. A tap (or Click()) checks it; checking it, by tap or by setting IsChecked, tells the
// RadioButtonGroupView it sits in, which unchecks the others and writes its SelectedIndex.
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButton : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(RadioButton), null,
            propertyChanged: (b, o, n) => ((RadioButton)b).caption.Text = (string)n);

        // -1: not set, the caption keeps the platform's default size.
        public static readonly BindableProperty TextFontSizeProperty = BindableProperty.Create(
            nameof(TextFontSize), typeof(double), typeof(RadioButton), -1d,
            propertyChanged: (b, o, n) => { if ((double)n > 0) ((RadioButton)b).caption.FontSize = (double)n; });

        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
            nameof(IsChecked), typeof(bool), typeof(RadioButton), false, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadioButton)b).OnIsCheckedChanged((bool)n));

        readonly Label mark;
        readonly Label caption;

        public RadioButton()
        {
            mark = new Label { Text = "\u25CB", VerticalOptions = LayoutOptions.Center };
            caption = new Label { VerticalOptions = LayoutOptions.Center };
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { mark, caption }
            };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => Click();
            GestureRecognizers.Add(tap);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public double TextFontSize
        {
            get => (double)GetValue(TextFontSizeProperty);
            set => SetValue(TextFontSizeProperty, value);
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        // What a tap does: a radio button is checked by a tap and stays checked.
        public void Click()
        {
            if (IsEnabled)
                IsChecked = true;
        }

        void OnIsCheckedChanged(bool isChecked)
        {
            mark.Text = isChecked ? "\u25C9" : "\u25CB";
            FindGroup()?.OnButtonCheckedChanged(this, isChecked);
        }

        RadioButtonGroupView FindGroup()
        {
            for (Element e = Parent; e != null; e = e.Parent)
                if (e is RadioButtonGroupView group)
                    return group;
            return null;
        }
    }
}
