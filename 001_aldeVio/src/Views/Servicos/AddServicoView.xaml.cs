/*
 * Page that loads its XAML layout, then binds it to a view model built with this page's
 * navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Servicos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddServico_View : ContentPage
    {
        public AddServico_View()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the controls built from XAML exist when this
            // binding context reaches them.
            BindingContext = new ViewModels.Servicos.AddServicoViewModel(Navigation);
        }
    }
}
