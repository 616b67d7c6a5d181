/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML and binds an
 * AddCartaoViewModel built from the page's Navigation.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using aldeVio.ViewModels.Cartoes;
using aldeVio.ViewModels;

using Plugin.Connectivity;

namespace aldeVio.Views.Cartoes
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCartao : ContentPage
    {
		public AddCartao()
        {
			InitializeComponent();
			// Set after InitializeComponent, so the elements the XAML builds already exist and
			// inherit this binding context.
			BindingContext = new AddCartaoViewModel(Navigation);
        }
    }
}
