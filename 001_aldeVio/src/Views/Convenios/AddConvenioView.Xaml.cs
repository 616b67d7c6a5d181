/*
 * Loads the compiled XAML, then binds the page to a view model built with its Navigation.
 */
using aldeVio.ViewModels.Convenios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Convenios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddConvenioView : ContentPage
    {
        public AddConvenioView()
        {
            // Runs first so the XAML bindings exist when BindingContext is set.
            InitializeComponent();

            AddConvenioViewModel viewModel = new AddConvenioViewModel(Navigation);
            BindingContext = viewModel;
        }
    }
}
