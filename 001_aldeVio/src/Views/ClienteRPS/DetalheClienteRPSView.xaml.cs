/*
 * RPS client detail page bound to a DetalheClienteRPSViewModel built with this page's Navigation.
 * While the page is shown it tracks connectivity and shows OfflineStack when offline.
 * OnDisappearing removes that tracking.
 */
using aldeVio.ViewModels.ClienteRPS;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.ClienteRPS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalheClienteRPSView : ContentPage
    {
        DetalheClienteRPSViewModel vm;
        public DetalheClienteRPSView()
        {
            InitializeComponent();
            BindingContext = vm = new DetalheClienteRPSViewModel(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Added on each appearance and removed in OnDisappearing, so the handler is never
            // attached twice or left on a hidden page.
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            // Sets the banner's starting state, because the event only reports changes made after
            // subscribing.
            OfflineStack.IsVisible = !Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

            // Loads the stored record every time the page appears; the view model shows a blank
            // record until then.
            vm.LoadClienteRPSCommand.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged -= ConnecitvityChanged;
        }

        void ConnecitvityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // The event may be raised off the UI thread, so the visibility change is moved to the
            // main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                OfflineStack.IsVisible = !e.IsConnected;
            });
        }
    }
}
