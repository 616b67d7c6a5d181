/*
 * Xamarin.Forms page whose layout comes entirely from its XAML, compiled at build time; the
 * code-behind only loads it.
 */
using aldeVio.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Parametros {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ImpressoraLocal : ContentPage {
        public ImpressoraLocal () {
			// Creates the XAML-declared controls, which must happen before any of them is used.
			InitializeComponent ();
		}
	}
}
