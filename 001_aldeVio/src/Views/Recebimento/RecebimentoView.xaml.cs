using System.Collections.Generic;
using aldeVio.Models;
using aldeVio.ViewModels.Recebimento;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Recebimento
{
    /// <summary>
    /// Takes payment for one account: cash, Pix (CHEQUE), card, agreement, courtesy, discount and
    /// surcharge, then FINALIZAR stores the till record.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecebimentoView : ContentPage
    {
        RecebimentoViewModel vm;

        public RecebimentoView(TAB_ENTRADA entrada, List<TAB_ENTRADA_SERVICOS> servicos)
        {
            InitializeComponent();
            BindingContext = vm = new RecebimentoViewModel(Navigation, entrada, servicos);
            // Loads cards and agreements and fixes the bill. It runs once: run again it would
            // reset the amount still due while the payments typed so far stay (LIMPAR runs it
            // on purpose).
            vm.CarregaViewsCommand.Execute(null);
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
