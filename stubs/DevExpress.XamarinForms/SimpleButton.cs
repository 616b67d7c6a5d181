// Stand-in for DevExpress.XamarinForms.Editors.SimpleButton: the pages set only plain Button
// properties on it (Text, Command, colours, sizes).
using Xamarin.Forms;

[assembly: XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/editors", "DevExpress.XamarinForms.Editors")]

namespace DevExpress.XamarinForms.Editors
{
    public class SimpleButton : Button
    {
    }
}
