/*
 * Drives the add-card screen: the add command validates the card being edited, checks the
 * repository for a card with the same COD_CARTAO, asks the user to confirm, then inserts it and
 * pops the page. The inherited IsBusy flag makes both commands do nothing while an operation is
 * running. LoadingMessage carries the text shown during that work. Any exception ends in a generic
 * failure alert, and the finally block clears both values on every exit from the try.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FluentValidation.Results;
using aldeVio.Services;
using aldeVio.Utils;
using aldeVio.Validator;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Cartoes
{
    public class AddCartaoViewModel : BaseCartaoViewModel
    {
        public ICommand AddCartaoCommand { get; private set; }
        public ICommand BACKTOHOME { get; private set; }
        public AddCartaoViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _cartaoValidator = new CartaoValidator();
            // Starts from an empty card, and the base-class NOME_CARTAO and COD_CARTAO properties
            // write into this instance as the user edits.
            _cartao = new Models.TAB_CARTOES();
            _cartaoRepository = new CartaoRepository();
            // ConfigureAwait(true) keeps the continuations on the UI context, where the alerts and
            // navigation calls below run.
            AddCartaoCommand = new Command(async () => await ExecuteAddCartaoCommandAsync().ConfigureAwait(true));
            BACKTOHOME = new Command(() => VoltarInicio());
        }
        void VoltarInicio()
        {
            // Back navigation is ignored while a lookup or save is running.
            if (IsBusy)
                return;
            else
                BackToHome.VoltarNome(_navigation);

        }
        async Task ExecuteAddCartaoCommandAsync()
        {
            try
            {
                if (IsBusy)
                    return;
                ValidationResult resultadoValidacao = _cartaoValidator.Validate(_cartao);
                if (resultadoValidacao.IsValid)
                {

                    LoadingMessage = "Consultando...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);
                    Models.TAB_CARTOES cartaoExistente = await _cartaoRepository.GetCartao(_cartao.COD_CARTAO).ConfigureAwait(true);
                    // The lookup uses COD_CARTAO only, and the result counts as a duplicate only
                    // if it has a non-null IDENTIFICADOR and the same code.
                    if (cartaoExistente.IDENTIFICADOR != null && cartaoExistente.COD_CARTAO == _cartao.COD_CARTAO)
                    {
                        // Busy state is cleared before the alert, and the page is then closed
                        // without saving.
                        LoadingMessage = string.Empty;
                        IsBusy = false;

                        await App.Current.MainPage.DisplayAlert("Atenção !", "Este cartão já existe", "OK").ConfigureAwait(true);
                        await _navigation.PopAsync().ConfigureAwait(true);
                        return;
                    }

                    bool answer = await App.Current.MainPage.DisplayAlert("Adiciona Cartao", "Deseja salvar este Cartão ?", "OK", "Cancelar").ConfigureAwait(true);
                    if (answer)
                    {
                        LoadingMessage = "Incluindo...";
                        IsBusy = true;
                        await Task.Delay(App.DelayIsBusy);
                        // CNPJ_CREDENCIADORA and NOME_CREDENCIADORA left null get fixed
                        // placeholder values before the insert.
                        if (_cartao.CNPJ_CREDENCIADORA == null)
                            _cartao.CNPJ_CREDENCIADORA = "0";
                        if (_cartao.NOME_CREDENCIADORA == null)
                            _cartao.NOME_CREDENCIADORA = "nao programado";
                        // The name is stored without accents, and it is already upper-cased if it
                        // was set through NOME_CARTAO.
                        _cartao.NOME_CARTAO = formatar_string.RemoverAcentuacao(_cartao.NOME_CARTAO);
                        // _cartao is replaced by whatever InsertCartao returns.
                        _cartao = await _cartaoRepository.InsertCartao(_cartao).ConfigureAwait(true);
                        await _navigation.PopAsync().ConfigureAwait(true);
                        return;

                    }
                    else
                        return;
                }
                else
                {
                    string mesage;
                    // This branch runs only after validation failed, so the message is the
                    // validation errors, one per line.
                    mesage = (resultadoValidacao.IsValid) ? "Success!" : string.Join(Environment.NewLine, resultadoValidacao.Errors);
                    await App.Current.MainPage.DisplayAlert("Adiciona Cartao", mesage, "Ok").ConfigureAwait(true);
                }
            }
            catch
            {
                // Clears busy state before the alert, and finally repeats this after the alert
                // closes.
                LoadingMessage = string.Empty;
                IsBusy = false;
                await App.Current.MainPage.DisplayAlert("Adiciona Cartao", "Não foi possível salvar o cartão.", "OK").ConfigureAwait(true);
                return;
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;

            }
        }
    }
}
