// Stand-in for Plugin.InputKit's RadioButtonGroupView (Plugin.InputKit.Shared.Controls): a
// StackLayout whose RadioButtons, also those nested in inner layouts, are numbered in document
// order. Exactly one is checked when SelectedIndex is 0 or more, none when it is -1. Setting
// SelectedIndex (two-way by default) checks that button; checking a button writes its index.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Plugin.InputKit.Shared.Controls
{
    public class RadioButtonGroupView : StackLayout
    {
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex), typeof(int), typeof(RadioButtonGroupView), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((RadioButtonGroupView)b).ApplySelectedIndex());

        bool applying;

        public RadioButtonGroupView()
        {
            DescendantAdded += OnDescendantAdded;
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        // The group's RadioButtons in document order, however deep in inner layouts they sit.
        List<RadioButton> RadioButtons()
        {
            var found = new List<RadioButton>();
            Collect(this, found);
            return found;
        }

        static void Collect(Element element, List<RadioButton> found)
        {
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                if (child is RadioButton button)
                    found.Add(button);
                else
                    Collect(child, found);
            }
        }

        void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            if (!(e.Element is RadioButton button))
                return;
            if (button.IsChecked && SelectedIndex < 0)
                OnButtonCheckedChanged(button, true);
            else
                ApplySelectedIndex();
        }

        // Called by a button of this group when its IsChecked changes.
        internal void OnButtonCheckedChanged(RadioButton button, bool isChecked)
        {
            if (applying)
                return;
            int index = RadioButtons().IndexOf(button);
            if (isChecked)
                SelectedIndex = index;
            else if (index == SelectedIndex)
                SelectedIndex = -1;
            ApplySelectedIndex();
        }

        void ApplySelectedIndex()
        {
            applying = true;
            try
            {
                List<RadioButton> buttons = RadioButtons();
                for (int i = 0; i < buttons.Count; i++)
                    buttons[i].IsChecked = i == SelectedIndex;
            }
            finally
            {
                applying = false;
            }
        }
    }
}
