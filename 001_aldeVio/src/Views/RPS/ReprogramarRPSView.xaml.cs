/*
 * Page whose ReprogramaRPSViewModel, built from this page's Navigation alone with no record key,
 * is filled by PEGA_TAB_SEQUENCIAL on each appearance; while visible the page also tracks
 * connectivity to show the OfflineStack banner.
 */
using aldeVio.ViewModels.RPS;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.RPS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReprogramarRPSView : ContentPage
    {
        ReprogramaRPSViewModel vm;
        public ReprogramarRPSView()
        {
            InitializeComponent();
            BindingContext = vm = new ReprogramaRPSViewModel(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed on appearing and removed on disappearing, so only the visible page reacts
            // and no handler is ever added twice.
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            OfflineStack.IsVisible = !Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

            // Loads the stored record every time the page appears; the view model shows a blank
            // record until then.
            vm.PEGA_TAB_SEQUENCIAL.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged -= ConnecitvityChanged;
        }

        void ConnecitvityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // The banner update is posted to the main thread because the connectivity event is not
            // tied to the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                OfflineStack.IsVisible = !e.IsConnected;
            });
        }
    }
}
