/*
 * Code-behind for a reusable content view whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.RevendaClientes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseRevendaCliente : ContentView
    {
        public BaseRevendaCliente()
        {
            // Builds the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
