/*
 * Page that binds to an OperadorListViewModel built with this page's Navigation and runs its load
 * command on every appearance; between appearing and disappearing it follows connectivity events
 * to show or hide the OfflineStack banner.
 */
using aldeVio.ViewModels.Operadores;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Oper
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OperadorList : ContentPage
    {
        OperadorListViewModel vm;
        public OperadorList()
        {
            InitializeComponent();
            BindingContext = vm = new OperadorListViewModel(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The matching removal in OnDisappearing keeps exactly one handler attached while the
            // page is visible and none while it is hidden.
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            OfflineStack.IsVisible = !Plugin.Connectivity.CrossConnectivity.Current.IsConnected;

            // Reloads the list every time the page reappears, so returns from the add and detail
            // pages show the saved changes.
            vm.LoadOperadorCommand.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Plugin.Connectivity.CrossConnectivity.Current.ConnectivityChanged -= ConnecitvityChanged;
        }

        void ConnecitvityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            // The banner belongs to the UI, so it is updated on the main thread whatever thread
            // the connectivity event arrives on.
            Device.BeginInvokeOnMainThread(() =>
            {
                OfflineStack.IsVisible = !e.IsConnected;
            });
        }
    }
}
