/*
 * Backs the card list screen. The load command fetches every card from the repository into
 * CartaoList and is guarded by IsBusy. The add command pushes the add page, and setting
 * SelectedCartaoItem to a card pushes that card's detail page. Load errors are shown as an alert,
 * and IsBusy is reset in finally.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using aldeVio.Models;
using aldeVio.Services;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Cartoes
{
    public class CartaoListViewModel : BaseCartaoViewModel
    {
        public ICommand AddCommand { get; private set; }
        private TAB_CARTOES _selectedCartaoItem;
        public ICommand DeleteAllCartaoCommand { get; private set; }
        public ICommand LoadCartaoCommand { get; }
        public ICommand BACKTOHOME { get; private set; }
        public CartaoListViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _cartaoRepository = new CartaoRepository();

            AddCommand = new Command(async () => await ShowAddCartao().ConfigureAwait(true));
            LoadCartaoCommand = new Command(async () => await ExecuteLoadCartaoCommandAsync().ConfigureAwait(true));
            BACKTOHOME = new Command(() => VoltarInicio());


        }
        void VoltarInicio()
        {
            // Back navigation is ignored while a load is running.
            if (IsBusy)
                return;
            else
                Utils.BackToHome.VoltarNome(_navigation);
        }

        async Task ExecuteLoadCartaoCommandAsync()
        {
            try
            {
                if (IsBusy)
                    return;
                IsBusy = true;
                // Two App.DelayIsBusy pauses run back to back before the fetch.
                await Task.Delay(App.DelayIsBusy);
                await Task.Delay(App.DelayIsBusy);
                List<TAB_CARTOES> CartaoListResult = await _cartaoRepository.GetAllCartao().ConfigureAwait(true);
                // Assigning through CartaoList raises PropertyChanged, so bound lists refresh.
                CartaoList = CartaoListResult;

            }
            catch
            {
                await App.Current.MainPage
               .DisplayAlert("Erro !", "ExecuteLoadCartao", "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
            }


        }
        async Task ShowAddCartao()
        {
            await _navigation.PushAsync(new Views.Cartoes.AddCartao()).ConfigureAwait(true);

        }
        async Task ShowCartaoDetails(TAB_CARTOES selectedCartao)
        {
            await _navigation.PushAsync(new Views.Cartoes.DetalheCartao(selectedCartao)).ConfigureAwait(true);
        }
        public TAB_CARTOES SelectedCartaoItem
        {
            get => _selectedCartaoItem;
            set
            {
                // Null values are ignored, so clearing the selection neither changes the stored
                // item nor navigates.
                if (value != null)
                {

                    _selectedCartaoItem = value;
                    NotifyPropertyChanged("SelectedCartaoItem");
                    // The push is started without being awaited, so the setter returns before
                    // navigation finishes.
                    ShowCartaoDetails(_selectedCartaoItem);

                }
            }
        }
    }
}
