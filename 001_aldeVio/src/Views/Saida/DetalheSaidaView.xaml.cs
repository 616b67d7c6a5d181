using aldeVio.Models;
using aldeVio.ViewModels.Saida;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Saida
{
    /// <summary>
    /// One open account (from the open-accounts list or right after an Entrada): its services,
    /// more services through the picker, the total, and Receber / Receber Depois.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalheSaidaView : ContentPage
    {
        DetalheSaidaViewModel vm;

        public DetalheSaidaView(TAB_ENTRADA entrada)
        {
            InitializeComponent();
            // The view model's constructor loads the account and the service list itself.
            BindingContext = vm = new DetalheSaidaViewModel(Navigation, entrada);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            OfflineStack.IsVisible = !CrossConnectivity.Current.IsConnected;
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
