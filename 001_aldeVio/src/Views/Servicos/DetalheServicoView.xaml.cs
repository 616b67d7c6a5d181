/*
 * Displays one service record by building a page view model from the page's navigation and that
 * record.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using aldeVio.Models;
using aldeVio.ViewModels.Servicos;

namespace aldeVio.Views.Servicos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalheServicoView : ContentPage
    {
        public DetalheServicoView(TAB_SERVICOS SERV)
        {
            InitializeComponent();

            // Bindings declared in the XAML resolve against this view model once it is assigned.
            this.BindingContext = new DetalheServicoViewModel(this.Navigation, SERV);
        }
    }
}
