/*
 * Code-behind for a full page whose layout is defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.RevendaClientes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalheRevendaCliente : ContentPage
    {
        public DetalheRevendaCliente()
        {
            // Must run before any code touches the page's named elements.
            InitializeComponent();
        }
    }
}
