/*
 * Builds a Xamarin.Forms page for one TAB_CLIENTES_AVULSOS record and binds its XAML to a view
 * model given the page's Navigation and that record.
 */
using aldeVio.Services;
using aldeVio.ViewModels.ClientesAvulsos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.ClientesAvulsos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalheClienteAvulsoView : ContentPage
    {
        public DetalheClienteAvulsoView(Models.TAB_CLIENTES_AVULSOS CLIENTE)
        {
            InitializeComponent();
            // Set after InitializeComponent so the bindings of the loaded XAML resolve against
            // this view model.
            BindingContext = new DetalheClienteAvulsoViewModel(Navigation, CLIENTE);
        }
    }
}
