using aldeVio.ViewModels.ConsultaPatio;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.ConsultaPatio
{
    /// <summary>
    /// The open accounts ("Em Aberto"): tapping a row opens its DetalheSaidaView; each row's
    /// context actions send WhatsApp, reprint a lost ticket or delete the account.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConsultaPatioView : ContentPage
    {
        ConsultaPatioViewModel vm;

        public ConsultaPatioView()
        {
            InitializeComponent();
            BindingContext = vm = new ConsultaPatioViewModel(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            OfflineStack.IsVisible = !CrossConnectivity.Current.IsConnected;

            // Reloads the list every time the page reappears, e.g. back from a detail page.
            vm.LoadCarrosCommand.Execute(null);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CrossConnectivity.Current.ConnectivityChanged -= ConnecitvityChanged;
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
