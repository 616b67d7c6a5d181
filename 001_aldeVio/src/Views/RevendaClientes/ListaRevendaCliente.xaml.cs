/*
 * Backs a Xamarin.Forms page whose layout lives entirely in its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using aldeVio.ViewModels;
using Xamarin.Forms.Internals;

namespace aldeVio.Views.RevendaClientes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaRevendaClientes : ContentPage
    {
        public ListaRevendaClientes()
        {
            // Builds the page's controls from the compiled XAML; named elements stay null until
            // this runs.
            InitializeComponent();
        }

    }
}
