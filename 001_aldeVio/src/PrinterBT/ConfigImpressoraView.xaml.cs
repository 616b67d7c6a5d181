using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.PrinterBT
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfigImpressoraView : ContentPage
    {
        public ConfigImpressoraView()
        {
            InitializeComponent();
            // The view model reads the saved printer settings in its constructor, so there is no
            // load command to run on appearing.
            BindingContext = new ConfigImpressoraViewModel(Navigation);
        }
    }
}
