/*
 * Page that binds to a ListaConvenioViewModel built with this page's Navigation, reloads its list
 * on every appearance, and keeps the OfflineStack banner in step with the device's network state
 * while the page is on screen.
 */
using aldeVio.ViewModels.Convenios;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Convenios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListaConvenioView : ContentPage
    {
        ListaConvenioViewModel vm;
        public ListaConvenioView()
        {
            InitializeComponent();
            BindingContext = vm = new ListaConvenioViewModel(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the removal in OnDisappearing, so each visible period has exactly one
            // handler on the static event and a hidden page is not updated.
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            OfflineStack.IsVisible = !Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

            // Reloads the list every time the page reappears, so returns from the add and detail
            // pages show the saved changes.
            vm.LoadConvenioCommand.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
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
