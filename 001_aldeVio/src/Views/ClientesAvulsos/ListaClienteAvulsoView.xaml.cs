/*
 * Page bound to a ListaClienteAvulsoViewModel that reloads its list each time the page appears and
 * shows OfflineStack while the device is offline.
 */
using aldeVio.Helpers;
using aldeVio.ViewModels.ClientesAvulsos;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.ClientesAvulsos
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ListaClienteAvulsoView : ContentPage
	{
		ListaClienteAvulsoViewModel vm;
		public ListaClienteAvulsoView(int VEIO_DE_ONDE)
		{
			InitializeComponent();
			BindingContext = vm = new ListaClienteAvulsoViewModel(Navigation, VEIO_DE_ONDE);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Subscribing here and unsubscribing in OnDisappearing stops the static event from
			// firing while the page is hidden.
			Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
			// Sets the starting state, since the event only reports later changes.
			OfflineStack.IsVisible = !Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

			vm.LoadClienteAvulsoCommand.Execute(null);
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged -= ConnecitvityChanged;
		}

		void ConnecitvityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
		{
			// The visibility change is run on the main thread because the event may be raised off
			// it.
			Device.BeginInvokeOnMainThread(() =>
			{
				OfflineStack.IsVisible = !e.IsConnected;
			});
		}
	}
}
