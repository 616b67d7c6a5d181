/*
 * Backs the card-detail screen, which is built with the card chosen in the list. The update
 * command validates the card, strips accents from its name, saves it through the repository and
 * pops the page. The delete command asks for confirmation, deletes the card and pops the page.
 * Both check IsBusy first and set it while working, and their finally blocks reset IsBusy and
 * LoadingMessage on every exit from the try, including early returns. Failures are caught and
 * reported by an alert naming the operation.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using FluentValidation.Results;
using aldeVio.Models;
using aldeVio.Services;
using aldeVio.Validator;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Cartoes
{
    class CartaoDetailsViewModel : BaseCartaoViewModel
    {
        public ICommand UpdateCartaoCommand { get; private set; }
        public ICommand DeleteCartaoCommand { get; private set; }
        public ICommand BACKTOHOME { get; private set; }
        public CartaoDetailsViewModel(INavigation navigation, TAB_CARTOES selectedCartao)
        {
            _navigation = navigation;
            _cartaoValidator = new CartaoValidator();
            _cartao = new TAB_CARTOES();
            // The instance created on the previous line is replaced at once by the selected card,
            // which becomes the card the bound properties edit.
            _cartao = selectedCartao;
            _cartaoRepository = new CartaoRepository();
            UpdateCartaoCommand = new Command(async () => await UpdateCartao().ConfigureAwait(true));
            DeleteCartaoCommand = new Command(async () => await DeleteCartao().ConfigureAwait(true));
            BACKTOHOME = new Command(() => VoltarInicio());
        }
        void VoltarInicio()
        {
            // Back navigation is ignored while an update or delete is running.
            if (IsBusy)
                return;
            else
                Utils.BackToHome.VoltarNome(_navigation);
        }
        async Task UpdateCartao()
        {
            try
            {
                if (IsBusy)
                    return;
                ValidationResult resultadoValidacao = _cartaoValidator.Validate(_cartao);
                if (resultadoValidacao.IsValid)
                {

                    LoadingMessage = "Alterando...";
                    IsBusy = true;
                    // Waits App.DelayIsBusy after raising IsBusy, before touching the repository.
                    await Task.Delay(App.DelayIsBusy);
                    _cartao.NOME_CARTAO = Utils.formatar_string.RemoverAcentuacao(_cartao.NOME_CARTAO);
                    await _cartaoRepository.UpdateCartao(_cartao).ConfigureAwait(true);
                    // Raises a CartaoList change on this view model before leaving the page.
                    NotifyPropertyChanged("CartaoList");
                    await _navigation.PopAsync().ConfigureAwait(true);

                }
                else
                {
                    string mesage;

                    // This branch runs only after validation failed, so the ternary yields the
                    // validation errors joined one per line.
                    mesage = (resultadoValidacao.IsValid) ? "Success!" : string.Join(System.Environment.NewLine, resultadoValidacao.Errors);
                    await App.Current.MainPage.DisplayAlert("Adiciona Cartao", mesage, "Ok").ConfigureAwait(true);
                }
            }
            catch
            {
                await App.Current.MainPage
               .DisplayAlert("Erro !", "UpdateCartao", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
        async Task DeleteCartao()
        {
            try
            {
                if (IsBusy)
                    return;

                // Nothing is deleted unless the user picks OK, and Cancel returns with the page
                // still open.
                bool answer = await App.Current.MainPage.DisplayAlert("Detalhe do Cartão", "Apaga Cartão ?", "OK", "Cancelar").ConfigureAwait(true);
                if (answer)
                {
                    LoadingMessage = "Apagando...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);
                    await _cartaoRepository.DeleteCartao(_cartao).ConfigureAwait(true);
                    NotifyPropertyChanged("CartaoList");
                    await _navigation.PopAsync().ConfigureAwait(true);
                }
                else
                    return;

            }
            catch
            {
                await App.Current.MainPage
               .DisplayAlert("Erro !", "DeleteCartao", "OK").ConfigureAwait(true);
            }
            finally
            {

                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
    }
}
