/*
 * Loads the compiled XAML page, then binds it to a new view model.
 */
using aldeVio.ViewModels.ClientesAvulsos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.ClientesAvulsos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddClienteAvulsoView : ContentPage
    {
        public AddClienteAvulsoView()
        {
            InitializeComponent();
            // The view model receives this page's Navigation instance.
            BindingContext = new AddClienteAvulsoViewModel(Navigation);
        }
    }
}
