/*
 * Code-behind for a Xamarin.Forms page that shows one TAB_CONVENIO record, passing it with the
 * page's Navigation to a view model for XAML bindings.
 */
using aldeVio.Models;
using aldeVio.ViewModels.Convenios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using aldeVio.Views;

namespace aldeVio.Views.Convenios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalheConvenioView : ContentPage
    {
        public DetalheConvenioView(TAB_CONVENIO conv)
        {
            InitializeComponent();
            // XAML bindings resolve against this view model once it becomes the BindingContext.
            BindingContext = new DetalheConvenioViewModel(this.Navigation, conv);
        }
    }
}
