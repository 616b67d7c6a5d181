/*
 * Page that binds to a ListaMeusClientesViewModel built with this page's Navigation and reloads
 * its list each time it appears; while on screen it listens for connectivity changes and shows the
 * OfflineStack banner when the device is offline.
 */
using aldeVio.ViewModels.MeusClientes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.MeusClientes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaMeusClientesView : ContentPage
    {
        ListaMeusClientesViewModel vm;
        public ListaMeusClientesView()
        {
            InitializeComponent();
            BindingContext = vm = new ListaMeusClientesViewModel(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            // Read once here because changes that happen while the page is hidden reach no
            // handler, so the banner would otherwise show a stale state.
            OfflineStack.IsVisible = !Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

            // Reloads the list every time the page reappears, so returns from the add and detail
            // pages show the saved changes.
            vm.LoadMeusClientesCommand.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Removing the handler lets the static event drop this page while it is hidden and
            // keeps the next appearance from adding a duplicate.
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged -= ConnecitvityChanged;
        }

        void ConnecitvityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                OfflineStack.IsVisible = !e.IsConnected;
            });
        }
    }
}
