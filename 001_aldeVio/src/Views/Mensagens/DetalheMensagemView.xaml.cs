/*
 * Detail page for the record whose INX goes, with this page's Navigation, to a
 * DetalheMensagemViewModel; the record is loaded again on each appearance, and an OfflineStack
 * banner shows while the device has no connection.
 */
using aldeVio.ViewModels.Mensagens;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Mensagens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalheMensagemView : ContentPage
    {
        DetalheMensagemViewModel vm;
        public DetalheMensagemView(int INX)
        {
            InitializeComponent();
            BindingContext = vm = new DetalheMensagemViewModel(Navigation, INX);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed on appearing and removed on disappearing, so coming back to the page
            // never stacks a second handler on the static CrossConnectivity event.
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            OfflineStack.IsVisible = !Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

            // Loads the stored record every time the page appears; the view model shows a blank
            // record until then.
            vm.LoadMensagemCommand.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged -= ConnecitvityChanged;
        }

        void ConnecitvityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // The banner is a UI element, so the change is made on the main thread whatever thread
            // raised the event.
            Device.BeginInvokeOnMainThread(() =>
            {
                OfflineStack.IsVisible = !e.IsConnected;
            });
        }
    }
}
