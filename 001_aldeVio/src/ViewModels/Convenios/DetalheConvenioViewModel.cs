/*
 * Runs the edit and delete commands for one agreement record. Both go through ConvenioRepository
 * and close the page with PopAsync once the call succeeds. Each command returns at once when
 * IsBusy is already set. Otherwise it sets a loading message, waits App.DelayIsBusy and then calls
 * the repository, and its finally block clears the message and the busy flag. The update validates
 * with ConvenioValidador before doing anything else, while the delete first asks the user to
 * confirm. Any exception is reported by an alert that names only the method.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FluentValidation.Results;
using aldeVio.Models;
using aldeVio.Services.Convenios;
using aldeVio.Utils;
using aldeVio.Validator.Convenios;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Convenios
{
    /// <summary>
    /// Screen for editing or deleting an existing agreement. The record passed in is edited in
    /// place, so changes reach the caller's object even when they are not saved.
    /// </summary>
    public class DetalheConvenioViewModel : BaseConvenioViewModel
    {
        public ICommand UpdateConvenioCommand { get; private set; }

        public ICommand DeleteConvenioCommand { get; private set; }

        public ICommand BACKTOHOME { get; private set; }

        /// <summary>
        /// The navigation is kept for both the pop after a save or delete and the return home. The
        /// record becomes _convenio, which is the object the validator checks and the repository
        /// receives.
        /// </summary>
        public DetalheConvenioViewModel(INavigation navigation, TAB_CONVENIO CONVENIO)
        {
            _navigation = navigation;

            _convenioValidator = new ConvenioValidador();

            _convenio = CONVENIO;

            _convenioRepository = new ConvenioRepository();

            // ConfigureAwait(true) resumes on the UI context, so bound properties and navigation
            // are touched from the UI thread after each await.
            UpdateConvenioCommand = new Command(async () => await UpdateConvenio().ConfigureAwait(true));

            DeleteConvenioCommand = new Command(async () => await DeleteConvenio().ConfigureAwait(true));

            BACKTOHOME = new Command(() => VoltarInicio());

            HABILITA_CEP = true;
        }

        /// <summary>
        /// Ignored while a save or delete is in progress, so the page cannot be left halfway
        /// through a repository call.
        /// </summary>
        void VoltarInicio()
        {
            if (IsBusy == false)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }

        async Task UpdateConvenio()
        {
            try
            {
                if (IsBusy) { return; }

                // Validation runs before IsBusy is set, so an invalid record only produces an
                // alert, with no loading message or delay.
                ValidationResult answer = _convenioValidator.Validate(_convenio);

                if (answer.IsValid)
                {
                    LoadingMessage = "Alterando...";

                    IsBusy = true;

                    await Task.Delay(App.DelayIsBusy);

                    // Accents are removed after validation, so the validator sees the text as
                    // typed. Because the record is shared, the caller's object also ends up
                    // without accents.
                    _convenio.NOME = formatar_string.RemoverAcentuacao(_convenio.NOME);
                    _convenio.RUA = formatar_string.RemoverAcentuacao(_convenio.RUA);
                    _convenio.COMPLEMENTO = formatar_string.RemoverAcentuacao(_convenio.COMPLEMENTO);

                    await _convenioRepository.UpdateConvenio(_convenio).ConfigureAwait(true);
                    NotifyPropertyChanged("ConvenioList");

                    await _navigation.PopAsync().ConfigureAwait(true);
                }
                else
                {
                    // On this branch the errors are joined one per line; for example, two failed
                    // rules give a two-line alert.
                    string ver = answer.IsValid ? "Success!" : string.Join(Environment.NewLine, answer.Errors);
                    await Application.Current.MainPage.DisplayAlert("Alterar Convênio", ver, "Ok").ConfigureAwait(true);
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "UpdateConvenio", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }

        async Task DeleteConvenio()
        {
            try
            {
                if (IsBusy) { return; }

                // On Cancel, nothing is deleted and the page stays open.
                bool answer5 = await Application.Current.MainPage.DisplayAlert("Detalhe do Convênio", "Apaga este Convênio ?", "OK", "Cancelar").ConfigureAwait(true);

                if (answer5 == true)
                {
                    LoadingMessage = "Apagando...";
                    IsBusy = true;

                    await Task.Delay(App.DelayIsBusy);

                    await _convenioRepository.DeleteConvenio(_convenio).ConfigureAwait(true);
                    NotifyPropertyChanged("ConvenioList");

                    await _navigation.PopAsync().ConfigureAwait(true);
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "DeleteConvenio", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
    }
}
