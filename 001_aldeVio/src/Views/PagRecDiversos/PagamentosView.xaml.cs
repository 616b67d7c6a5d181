using aldeVio.ViewModels.PagRecDiversos;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.PagRecDiversos
{
    /// <summary>
    /// The withdrawal ("Sangria"): shows the till balance the view model fetches on creation and
    /// takes the cash / Pix amounts to withdraw.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagamentosView : ContentPage
    {
        PagamentosViewModel vm;

        public PagamentosView()
        {
            InitializeComponent();
            // The view model's constructor starts the balance fetch itself.
            BindingContext = vm = new PagamentosViewModel(Navigation);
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
