/*
 * Page that shows one TAB_AUTORIZADO record through a view model built with this page's navigation
 * and that record.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using aldeVio.ViewModels.MeusClientes;
using aldeVio.Models;

namespace aldeVio.Views.MeusClientes
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DetalheMeusClientesView : ContentPage
	{
		DetalheMeusClientesViewModel vm;

		public DetalheMeusClientesView(TAB_AUTORIZADO cliente)
		{
			InitializeComponent();

			BindingContext = vm = new DetalheMeusClientesViewModel(Navigation, cliente);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Runs each time the page appears, including on return from pushed pages, so the data
			// reloads every time.
			vm.InicializaData.Execute(null);
		}

	}
}
