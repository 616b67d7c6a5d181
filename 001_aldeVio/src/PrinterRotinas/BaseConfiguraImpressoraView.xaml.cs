/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.PrinterRotinas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseConfiguraImpressoraView : ContentView
    {
        public BaseConfiguraImpressoraView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
