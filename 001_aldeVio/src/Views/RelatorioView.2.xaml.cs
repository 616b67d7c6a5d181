/*
 * Loads the report page's XAML layout, then sets a new view model built from the page's Navigation
 * as its binding context.
 */
namespace aldeVio.Views
{
    using aldeVio.Resources;
    using aldeVio.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class RelatorioView : ContentPage
    {
        public RelatorioView()
        {
            InitializeComponent();

            BindingContext = new RelatorioViewModel(Navigation);
        }

    }
}
