/*
 * A Xamarin.Forms content view whose constructor only loads its XAML-compiled layout.
 */
namespace aldeVio.Views.MeusClientes
{
	[global::Xamarin.Forms.Xaml.XamlCompilation (global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class BaseMeusClientesView : global::Xamarin.Forms.ContentView
	{
		public BaseMeusClientesView ()
		{
			// Builds the XAML-declared children; named elements stay null until this call runs.
			InitializeComponent ();
		}
	}
}
