/*
 * Edits the single stored TAB_SENHAS record. LoadSenhasCommand fetches the record, or a default
 * one when none is stored. UpdateSenhaCommand validates and saves it, DeleteAllSenhaCommand
 * removes it, and BACKTOHOME leaves the screen. The async commands all work on the inherited
 * _senha, and Load and Update use IsBusy both to drive the busy display and to drop an invocation
 * made while another is running. After a successful save or delete, App.SENHAS is refreshed and
 * the page is popped.
 */
using FluentValidation.Results;
using aldeVio.Models;
using aldeVio.Services.Senhas;
using aldeVio.Utils;
using aldeVio.Validator.Senhas;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Senhas
{
    public class DetalheSenhaViewModel : BaseSenhaViewModel
    {
        public ICommand BACKTOHOME { get; private set; }
        public ICommand UpdateSenhaCommand { get; private set; }
        public ICommand DeleteAllSenhaCommand { get; private set; }
        public ICommand LoadSenhasCommand { get; private set; }

        /// <summary>
        /// Starts with an empty record carrying only INX, so bound fields show default values until
        /// LoadSenhasCommand runs; the loaded record then replaces this whole object.
        /// </summary>
        public DetalheSenhaViewModel(INavigation navigation, int INX)
        {
            _navigation = navigation;
            _senhaValidator = new SenhaValidador();
            _senha = new TAB_SENHAS();
            _senha.INX = INX;

            _senhaRepository = new SenhaRepository();

            // ConfigureAwait(true) resumes each command on the captured context, so property
            // changes made after the awaits reach the bound UI on the same context that started
            // the command.
            UpdateSenhaCommand = new Command(async () => await UpdateSenha().ConfigureAwait(true));
            DeleteAllSenhaCommand = new Command(async () => await DeleteAllSenha().ConfigureAwait(true));
            BACKTOHOME = new Command(() => VoltarInicio());
            LoadSenhasCommand = new Command(async () => await ExecuteLoadSenhasCommandAsync().ConfigureAwait(true));
        }
        /// <summary>
        /// Ignored while IsBusy is true, so leaving for home cannot start in the middle of a load
        /// or update.
        /// </summary>
        private void VoltarInicio()
        {
            if (!IsBusy)
                BackToHome.VoltarNome(_navigation);
        }
        private async Task ExecuteLoadSenhasCommandAsync()
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                LoadingMessage = "Carregando...";
                // The delay comes after IsBusy is set, so the busy state is published before the
                // repository call begins.
                await Task.Delay(App.DelayIsBusy);
                TAB_SENHAS senhaTemp = await _senhaRepository.GetAllSenha().ConfigureAwait(true);
                // A record with a null IDENTIFICADOR counts as nothing stored, and CriaPadraoSenha
                // supplies defaults. App.SENHAS is assigned in this method only when the record
                // came from storage.
                if (senhaTemp.IDENTIFICADOR == null)
                {
                    TAB_SENHAS _senhaTemp = await _senhaRepository.CriaPadraoSenha().ConfigureAwait(true);
                    _senha = _senhaTemp;
                }
                else
                {
                    _senha = senhaTemp;
                    App.SENHAS = _senha;
                }

                // _senha was replaced wholesale, which the pass-through properties cannot detect,
                // so all eighteen are announced by name. A record property added to the base class
                // must be added here too, or its binding keeps showing the old value.
                NotifyPropertyChanged(nameof(SENHA_MESTRE));
                NotifyPropertyChanged(nameof(SENHA_SUPERVISOR_1));
                NotifyPropertyChanged(nameof(SENHA_SUPERVISOR_2));
                NotifyPropertyChanged(nameof(SENHA_SUPERVISOR_3));
                NotifyPropertyChanged(nameof(SENHA_SUPERVISOR_4));
                NotifyPropertyChanged(nameof(SENHA_SUPERVISOR_5));
                NotifyPropertyChanged(nameof(SENHA_SUPERVISOR_6));
                NotifyPropertyChanged(nameof(SENHA_RELATORIOS));
                NotifyPropertyChanged(nameof(SENHA_TECLA_PROG));
                NotifyPropertyChanged(nameof(SENHA_TECLA_CAN));
                NotifyPropertyChanged(nameof(SENHA_TECLA_RECEBE));
                NotifyPropertyChanged(nameof(SENHA_TECLA_PAG));
                NotifyPropertyChanged(nameof(SENHA_TECLA_EXCLUI));
                NotifyPropertyChanged(nameof(SENHA_TECLA_PENDURA));
                NotifyPropertyChanged(nameof(SENHA_TECLA_CORTESIA));
                NotifyPropertyChanged(nameof(SENHA_TECLA_CADMENS));
                NotifyPropertyChanged(nameof(SENHA_RPS));
                NotifyPropertyChanged(nameof(SENHA_FECHAMENTO));
            }
            catch
            {
                // Any failure, including a null result from GetAllSenha that throws on the
                // IDENTIFICADOR check, ends in this one generic alert; the finally block still
                // clears the busy state.
                await Application.Current.MainPage.DisplayAlert("Erro!!", "LoadSenhas", "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }
        private async Task UpdateSenha()
        {
            try
            {
                if (IsBusy)
                    return;

                // Validation runs before IsBusy is set, so an invalid record shows its message
                // without the busy display.
                ValidationResult _validation = _senhaValidator.Validate(_senha);

                if (_validation.IsValid)
                {
                    LoadingMessage = "Alterando...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);
                    await _senhaRepository.UpdateSenha(_senha).ConfigureAwait(true);
                    // App.SENHAS is assigned only after UpdateSenha returns without throwing; a
                    // failed save jumps to the catch before reaching this line.
                    App.SENHAS = _senha;
                    await _navigation.PopAsync().ConfigureAwait(true);
                }
                else
                {
                    // Only the first validation error is shown; correcting it and saving again
                    // reveals the next one, if any.
                    await Application.Current.MainPage.DisplayAlert("Altera Senhas", _validation.Errors[0].ErrorMessage, "Ok").ConfigureAwait(true);
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "UpdateSenha", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
        private async Task DeleteAllSenha()
        {
            // Deletes the record currently held in _senha after confirmation; App.SENHAS then holds
            // the defaults, as at start-up with no stored record.
            if (await Application.Current.MainPage.DisplayAlert("Senhas", "Apaga Senhas ?", "OK", "Cancelar").ConfigureAwait(true))
            {
                await _senhaRepository.DeleteSenha(_senha).ConfigureAwait(true);
                App.SENHAS = await _senhaRepository.CriaPadraoSenha().ConfigureAwait(true);
                await _navigation.PopAsync().ConfigureAwait(true);
            }
        }
    }
}
