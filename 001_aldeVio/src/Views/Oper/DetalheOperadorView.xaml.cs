/*
 * Builds a compiled-XAML Xamarin.Forms page for one operator record, binding it to a view model
 * given the page's Navigation and that record.
 */
using aldeVio.Models;
using aldeVio.ViewModels.Operadores;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Oper
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalheOperador : ContentPage
    {
        public DetalheOperador(TAB_OPERADORES operador)
        {
            InitializeComponent();
            BindingContext = new DetalheOperadorViewModel(Navigation, operador);
        }
    }
}
