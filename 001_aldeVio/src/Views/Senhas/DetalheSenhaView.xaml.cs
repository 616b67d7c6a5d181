/*
 * Detail page for the record whose INX goes, with this page's Navigation, to a
 * DetalheSenhaViewModel; the record is loaded again on each appearance, and an OfflineStack banner
 * reflects the device's connectivity while the page is on screen.
 */
using aldeVio.ViewModels.Senhas;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Senhas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalheSenhaView : ContentPage
    {
        DetalheSenhaViewModel vm;
        public DetalheSenhaView(int INX)
        {
            InitializeComponent();
            BindingContext = vm = new DetalheSenhaViewModel(Navigation, INX);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribed here and removed in OnDisappearing, so a page reached again through
            // navigation never carries two handlers.
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            OfflineStack.IsVisible = !Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

            // Loads the stored record every time the page appears; the view model shows a blank
            // record until then.
            vm.LoadSenhasCommand.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged -= ConnecitvityChanged;
        }

        void ConnecitvityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // The banner is changed on the main thread, since the event can be raised from any
            // thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                OfflineStack.IsVisible = !e.IsConnected;
            });
        }
    }
}
