/*
 * Code-behind for a Xamarin.Forms page that builds its XAML layout, then binds an
 * AddOperadorViewModel to it.
 */
using aldeVio.ViewModels.Operadores;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Oper
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddOperador : ContentPage
    {
        public AddOperador()
        {
            InitializeComponent();
            // The view model gets this page's navigation stack.
            this.BindingContext = new AddOperadorViewModel(this.Navigation);
        }

    }

}
