/*
 * Backs the detail screen of an existing walk-in client. The record passed to the constructor
 * becomes the shared model, so the inherited bound properties edit it directly. The update command
 * validates, strips accents and saves through the repository. The delete command asks for
 * confirmation and removes the record. Both pop the page when done. IsBusy blocks both commands
 * and back-to-home while one is running, and each finally clears it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using aldeVio.Models;
using aldeVio.Services.Clientes_Avulsos;
using aldeVio.Utils;
using aldeVio.Views.ClientesAvulsos;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace aldeVio.ViewModels.ClientesAvulsos
{
    class DetalheClienteAvulsoViewModel : BaseClienteAvulsoViewModel
    {
        public ICommand UpdateCLienteAvulsoCommand { get; private set; }

        public ICommand DeleteCLienteAvulsoCommand { get; private set; }

        public ICommand BACKTOHOME { get; private set; }


        public DetalheClienteAvulsoViewModel(INavigation navigation,TAB_CLIENTES_AVULSOS CLIENTE)
        {
            _navigation = navigation;
           
            _clienteavulsoValidator = new Validator.ClienteAvulso.ClienteAvulsoValidador();

            _clienteavulso = new TAB_CLIENTES_AVULSOS();

            // The caller's instance itself is kept, so edits made in the form change that object
            // even if Update never runs. The instance created just above is discarded.
            _clienteavulso = CLIENTE;

            _clienteavulsoRepository = new ClientesAvulsosRepository();

            UpdateCLienteAvulsoCommand = new Command(async () => await UpdateCLienteAvulso().ConfigureAwait(true));

            DeleteCLienteAvulsoCommand = new Command(async () => await DeleteCLienteAvulso().ConfigureAwait(true));

            BACKTOHOME = new Command(() => VoltarInicio());

            HABILITA_CEP = true;

        }        

        void VoltarInicio()
        {
            // Back-to-home is ignored while an update or delete holds IsBusy.
            if (IsBusy == false)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }

        async Task UpdateCLienteAvulso()
        {
            try
            {
                // This early return still passes through the finally, so IsBusy and LoadingMessage
                // are cleared.
                if (IsBusy) { return; }

                var answer = _clienteavulsoValidator.Validate(_clienteavulso);

                if (answer.IsValid)
                {
                    LoadingMessage = "Alterando...";

                    IsBusy = true;

                    await Task.Delay(App.DelayIsBusy);

                    // Accents are removed on the shared object itself, so the caller's record
                    // changes too, before it is sent to UpdateClienteAvulso.
                    _clienteavulso.NOME = formatar_string.RemoverAcentuacao(_clienteavulso.NOME);
                    _clienteavulso.RUA = formatar_string.RemoverAcentuacao(_clienteavulso.RUA);
                    _clienteavulso.COMPLEMENTO = formatar_string.RemoverAcentuacao(_clienteavulso.COMPLEMENTO);

                    await _clienteavulsoRepository.UpdateClienteAvulso(_clienteavulso).ConfigureAwait(true);
                    // Raises a change for ClienteAvulsoList; the list itself is not reloaded here.
                    NotifyPropertyChanged("ClienteAvulsoList");

                    await _navigation.PopAsync();

                }
                else
                {
                    // Reached only when validation fails, so the alert lists each validator error
                    // on its own line.
                    string ver = answer.IsValid ? "Success!" : string.Join(Environment.NewLine, answer.Errors);
                    await Application.Current.MainPage.DisplayAlert("Incuir Cliente", ver, "Ok").ConfigureAwait(true);
                }

            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "UpdateCliente", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }

        async Task DeleteCLienteAvulso()
        {
            try
            {
                if (IsBusy) { return; }


                // Confirmation is asked before IsBusy is set, so Cancel leaves nothing busy; the
                // finally still runs and clears both values.
                bool answer5 = await Application.Current.MainPage.DisplayAlert("Detalhe do Cliente", "Apaga este Cliente ?", "OK", "Cancelar").ConfigureAwait(true);

                if (answer5 == true)
                {

                    LoadingMessage = "Apagando...";
                    IsBusy = true;

                    await Task.Delay(App.DelayIsBusy);

                    // The whole shared record is passed for deletion, and the page closes only
                    // after the call returns without an exception.
                    await _clienteavulsoRepository.DeleteClienteAvulso(_clienteavulso).ConfigureAwait(true);
                    NotifyPropertyChanged("ClienteAvulsoList");

                    await _navigation.PopAsync().ConfigureAwait(true);

                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "DeleteClienteAvulso", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }               


    }
}
