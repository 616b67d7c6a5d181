/*
 * Page that binds to a FundoCaixaViewModel built with this page's Navigation; unlike the list
 * pages it reloads nothing when it appears, so the view model's state lasts as long as this page
 * instance, and the page only keeps the OfflineStack banner in step with connectivity.
 */
using aldeVio.ViewModels.PagRecDiversos;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.RecDiversos
{
    /// <summary>
    /// The opening cash float ("Fazer Fundo de caixa" in Page_Recebimentos): one cash amount.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FundoCaixaView : ContentPage
    {
        FundoCaixaViewModel vm;

        public FundoCaixaView()
        {
            InitializeComponent();
            BindingContext = vm = new FundoCaixaViewModel(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Paired with the removal in OnDisappearing so that one handler is attached only while
            // the page is visible.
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
            // The banner is a UI element, so the change runs on the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                OfflineStack.IsVisible = !e.IsConnected;
            });
        }
    }
}
