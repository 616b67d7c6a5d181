using aldeVio.ViewModels.Entrada;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Entrada
{
    /// <summary>
    /// The new-account page opened by the main menu's Entrada; the form itself is BaseEntradaView.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetalheEntradaView : ContentPage
    {
        DetalheEntradaViewModel vm;

        public DetalheEntradaView()
        {
            InitializeComponent();
            BindingContext = vm = new DetalheEntradaViewModel(Navigation, null);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            OfflineStack.IsVisible = !CrossConnectivity.Current.IsConnected;
            // Back from the client list (ProcurarClienteCommand), the chosen client fills the form;
            // with none chosen it only clears IsBusy, so it runs before the load below.
            vm.TeveClienteSelecionadoCommand.Execute(null);
            // CarregaViewsCommand reads TEM_INTERNET (0 closes the page), so it is set first.
            vm.TEM_INTERNET = OfflineStack.IsVisible ? 0 : 1;
            vm.CarregaViewsCommand.Execute(null);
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
                vm.TEM_INTERNET = OfflineStack.IsVisible ? 0 : 1;
            });
        }
    }
}
