/*
 * Loads, edits and saves the message texts behind one edit page. The constructor creates a TAB_MSG
 * that holds only INX, plus a validator and a repository, and wires three commands to the methods
 * below. Loading replaces _mensagem with the stored record, or with a default record when the
 * stored one has a null IDENTIFICADOR. It then raises a notification for every wrapped property so
 * bound views refresh. Saving validates the record, passes each text field through
 * RemoverAcentuacao, stores the result, publishes it to App.MSG and pops the page. All three
 * actions return early while IsBusy is true.
 */
using FluentValidation;
using FluentValidation.Results;
using aldeVio.Models;
using aldeVio.Services.Mensagens;
using aldeVio.Utils;
using aldeVio.Validator.Mensagens;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Mensagens
{
    public class DetalheMensagemViewModel : BaseMensagemViewModel
    {
        public ICommand UpdateMensagemCommand { get; private set; }
        public ICommand LoadMensagemCommand { get; private set; }
        public ICommand BACKTOHOME { private set; get; }

        /// <summary>
        /// _mensagem is non-null from here on, so bindings can read the wrapping properties before
        /// LoadMensagemCommand has run.
        /// </summary>
        public DetalheMensagemViewModel(INavigation navigation, int INX)
        {
            _navigation = navigation;
            _mensagemValidator = new MensagemValidador();
            _mensagem = new TAB_MSG { INX = INX };
            _mensagemRepository = new MensagemRepository();
            // ConfigureAwait(true) keeps the continuations on the captured UI context. This
            // matters because they set bindable properties, show alerts and navigate.
            UpdateMensagemCommand = new Command(async () => await UpdateMensagem().ConfigureAwait(true));
            BACKTOHOME = new Command(() => VoltarInicio());
            LoadMensagemCommand = new Command(async () =>  await ExecuteLoadMensagemCommandAsync().ConfigureAwait(true));
        }

        /// <summary>
        /// Navigation home is ignored while a load or save is running, so the page is not left
        /// mid-operation.
        /// </summary>
        private void VoltarInicio()
        {
            if (IsBusy)
                return;

            BackToHome.VoltarNome(_navigation);
        }

        async Task ExecuteLoadMensagemCommandAsync()
        {
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                LoadingMessage = "Carregando...";
                // IsBusy is already true during this delay, so repeated taps on any command return
                // early instead of starting a second load.
                await Task.Delay(App.DelayIsBusy);
                // The result's IDENTIFICADOR is read next. If the repository returns null, that
                // read throws, and the catch below shows the error alert.
                var msg = await _mensagemRepository.GetAllMensagem().ConfigureAwait(true);
                // A null IDENTIFICADOR is treated as no stored record, so CriaPadraoMSG supplies a
                // default one instead.
                if (msg.IDENTIFICADOR == null)
                {
                    var mm = await _mensagemRepository.CriaPadraoMSG().ConfigureAwait(true);
                    _mensagem = mm;
                }
                else
                {
                    _mensagem = msg;
                }

                // Swapping _mensagem bypassed the setters, so each wrapped name is raised here by
                // hand. A property added to the base class must also be added to this list, or its
                // view keeps showing the old record's value.
                NotifyPropertyChanged("MENSAGEM_1");
                NotifyPropertyChanged("MENSAGEM_2");
                NotifyPropertyChanged("MENSAGEM_3");
                NotifyPropertyChanged("MENSAGEM_4");
                NotifyPropertyChanged("MENSAGEM_5");
                NotifyPropertyChanged("MENSAGEM_6");
                NotifyPropertyChanged("MENSAGEM_7");
                NotifyPropertyChanged("MENSAGEM_8");
                NotifyPropertyChanged("MENSAGEM_AVISO_1");
                NotifyPropertyChanged("MENSAGEM_AVISO_2");
                NotifyPropertyChanged("MENSAGEM_AVISO_3");
                NotifyPropertyChanged("MENSAGEM_AVISO_4");
                NotifyPropertyChanged("MENSAGEM_AVISO_5");
                NotifyPropertyChanged("MENSAGEM_AVISO_6");
                NotifyPropertyChanged("MENSAGEM_AVISO_7");
                NotifyPropertyChanged("MENSAGEM_AVISO_8");
                NotifyPropertyChanged("MENSAGEM_AVISO_9");
                NotifyPropertyChanged("MENSAGEM_AVISO_10");
                NotifyPropertyChanged("MENSAGEM_CABECALHO");
                NotifyPropertyChanged("MENSAGEM_RODAPE");
                NotifyPropertyChanged("MSG_RPS1");
                NotifyPropertyChanged("MSG_RPS2");
                NotifyPropertyChanged("MSG_RPS3");
                NotifyPropertyChanged("MSG_RPS4");
                NotifyPropertyChanged("MSG_RPS5");

            }
            catch
            {
                // Any failure during the delay, read or default creation ends here with a fixed
                // alert, and the exception itself is discarded.
                await Application.Current.MainPage.DisplayAlert("Erro !", "LoadMsg", "OK").ConfigureAwait(true);
            }
            finally
            {
                // This runs after both success and failure, so the busy flag is always cleared and
                // the commands work again.
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }

        async Task UpdateMensagem()
        {
            if (IsBusy)
                return;

            try
            {
                // Validation runs before IsBusy is set, so a failed save never shows the busy
                // state. Only the first error is shown; for example, if two rules fail, the alert
                // carries only Errors[0].
                ValidationResult result = _mensagemValidator.Validate(_mensagem);
                if (result.IsValid)
                {
                    LoadingMessage = "Alterando...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);
                    // The fields are overwritten in place on _mensagem, bypassing the setters, so
                    // bound views get no notification of the altered text before the page is
                    // popped.
                    _mensagem.MENSAGEM_1 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_1);
                    _mensagem.MENSAGEM_2 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_2);
                    _mensagem.MENSAGEM_3 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_3);
                    _mensagem.MENSAGEM_4 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_4);
                    _mensagem.MENSAGEM_5 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_5);
                    _mensagem.MENSAGEM_6 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_6);
                    _mensagem.MENSAGEM_7 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_7);
                    _mensagem.MENSAGEM_8 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_8);

                    _mensagem.MENSAGEM_AVISO_1 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_AVISO_1);
                    _mensagem.MENSAGEM_AVISO_2 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_AVISO_2);
                    _mensagem.MENSAGEM_AVISO_3 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_AVISO_3);
                    _mensagem.MENSAGEM_AVISO_4 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_AVISO_4);
                    _mensagem.MENSAGEM_AVISO_5 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_AVISO_5);
                    _mensagem.MENSAGEM_AVISO_6 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_AVISO_6);
                    _mensagem.MENSAGEM_AVISO_7 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_AVISO_7);
                    _mensagem.MENSAGEM_AVISO_8 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_AVISO_8);
                    _mensagem.MENSAGEM_AVISO_9 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_AVISO_9);
                    _mensagem.MENSAGEM_AVISO_10 = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_AVISO_10);

                    _mensagem.MENSAGEM_CABECALHO = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_CABECALHO);
                    _mensagem.MENSAGEM_RODAPE = formatar_string.RemoverAcentuacao(_mensagem.MENSAGEM_RODAPE);

                    _mensagem.MSG_RPS1 = formatar_string.RemoverAcentuacao(_mensagem.MSG_RPS1);
                    _mensagem.MSG_RPS2 = formatar_string.RemoverAcentuacao(_mensagem.MSG_RPS2);
                    _mensagem.MSG_RPS3 = formatar_string.RemoverAcentuacao(_mensagem.MSG_RPS3);
                    _mensagem.MSG_RPS4 = formatar_string.RemoverAcentuacao(_mensagem.MSG_RPS4);
                    _mensagem.MSG_RPS5 = formatar_string.RemoverAcentuacao(_mensagem.MSG_RPS5);

                    // The record is saved first, and then App.MSG is pointed at this same object,
                    // not a copy.
                    await _mensagemRepository.UpdateMensagem(_mensagem).ConfigureAwait(true);
                    App.MSG = _mensagem;
                    NotifyPropertyChanged("MensagemList");
                    // If popping the page throws, the catch still shows the error alert even
                    // though the record has already been saved.
                    await _navigation.PopAsync().ConfigureAwait(true);
                }
                else
                    await Application.Current.MainPage.DisplayAlert("Adiciona Mensagens", result.Errors[0].ErrorMessage, "Ok").ConfigureAwait(true);
            }
            catch
            {
                // A fixed alert covers failures in formatting, saving or navigation, and the
                // exception details are discarded.
                await Application.Current.MainPage.DisplayAlert("Erro !", "UpdateMsg", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
    }
}
