/*
 * Shows one card's details by giving the card record and this page's navigation to a view model
 * that becomes the page's binding context.
 */
using aldeVio.Models;
using aldeVio.ViewModels.Cartoes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Cartoes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalheCartao : ContentPage
    {
        public DetalheCartao(TAB_CARTOES cartao)
        {
            InitializeComponent();
            // The view model gets this page's Navigation, so it works on the navigation stack this
            // page belongs to.
            BindingContext = new CartaoDetailsViewModel(Navigation, cartao);
        }
    }
}
