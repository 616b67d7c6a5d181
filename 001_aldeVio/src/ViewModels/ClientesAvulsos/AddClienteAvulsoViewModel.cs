/*
 * Backs the screen for registering a walk-in client. The inherited bound properties fill one
 * TAB_CLIENTES_AVULSOS. The add command validates it, checks the repository for the same CPF/CNPJ,
 * asks for confirmation, strips accents and inserts it, then pops the page. IsBusy is raised
 * during the lookup and insert and also blocks the back-to-home command; the finally clears it
 * together with the loading message.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using aldeVio.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace aldeVio.ViewModels.ClientesAvulsos
{
    class AddClienteAvulsoViewModel : BaseClienteAvulsoViewModel
    {
        public ICommand BACKTOHOME { get; private set; }

        public ICommand AddCLienteAvulsoCommand { get; private set; }

        /// <summary>
        /// The validator, an empty model and a concrete repository are all created here, so the
        /// bound properties write into a fresh record from the first keystroke.
        /// </summary>
        public AddClienteAvulsoViewModel(INavigation navigation)
        {
            _navigation = navigation;

            _clienteavulsoValidator = new Validator.ClienteAvulso.ClienteAvulsoValidador();

            _clienteavulso = new Models.TAB_CLIENTES_AVULSOS();

            _clienteavulsoRepository = new Services.Clientes_Avulsos.ClientesAvulsosRepository();
            
            AddCLienteAvulsoCommand = new Command(async () => await ExecuteAddClienteAvulsoCommandAsync().ConfigureAwait(true));

            BACKTOHOME = new Command(() => VoltarInicio());

            HABILITA_CEP = true;

        }

        void VoltarInicio()
        {
            // Leaving is ignored while IsBusy is true, which covers the lookup, the confirmation
            // dialog and the insert.
            if (IsBusy == false)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }

        async Task ExecuteAddClienteAvulsoCommandAsync()
        {
            // The busy check sits before the try, so a repeated tap leaves the busy state of a
            // save that is still running alone.
            if (IsBusy) { return; }
            try
            {
                // Validation runs before any busy state is set, so an invalid form only leads to
                // the error alert in the else branch.
                var answer = _clienteavulsoValidator.Validate(_clienteavulso);

                if (answer.IsValid)
                {

                    LoadingMessage = "Consultando...";
                    IsBusy = true;

                    await Task.Delay(App.DelayIsBusy);

                    var clientexiste = await _clienteavulsoRepository.GetClienteAvulso(_clienteavulso.CPF_CNPJ).ConfigureAwait(true);

                    // The record counts as existing only when it has an IDENTIFICADOR and its
                    // CPF_CNPJ equals the digits-only form of the entry. The entry may already be
                    // formatted as ###.###.###-## by the base setter, so it is reduced to digits
                    // before comparing.
                    if (clientexiste.IDENTIFICADOR != null && clientexiste.CPF_CNPJ == formatar_string.retira_so_numericos(_clienteavulso.CPF_CNPJ))
                    {
                        LoadingMessage = string.Empty;

                        // Busy is cleared before the alert, and the page is then popped without
                        // saving anything.
                        IsBusy = false;

                        await Application.Current.MainPage.DisplayAlert("Atenção !", "Este Cliente já está cadastrado", "OK").ConfigureAwait(true);

                        await _navigation.PopAsync().ConfigureAwait(true);

                        return;
                    }

                    // IsBusy is still true from the lookup while this dialog is open. On Cancel
                    // nothing is saved and the finally clears it.
                    bool answer4 = await Application.Current.MainPage.DisplayAlert("Incluir Cliente", "Deseja salvar este novo Cliente ?", "OK", "Cancelar").ConfigureAwait(true);

                    if (answer4 == true)
                    {
                        LoadingMessage = "Incluindo...";

                        IsBusy = true;

                        await Task.Delay(App.DelayIsBusy);

                        // Accents are removed from these three fields just before the insert; the
                        // other text fields are saved as the base setters upper-cased them.
                        _clienteavulso.NOME = formatar_string.RemoverAcentuacao(_clienteavulso.NOME);
                        _clienteavulso.RUA = formatar_string.RemoverAcentuacao(_clienteavulso.RUA);
                        _clienteavulso.COMPLEMENTO = formatar_string.RemoverAcentuacao(_clienteavulso.COMPLEMENTO);

                        var x = await _clienteavulsoRepository.InsertClienteAvulso(_clienteavulso).ConfigureAwait(true);

                        // The model is replaced by the record InsertClienteAvulso returns before
                        // the page closes.
                        _clienteavulso = x;

                        await _navigation.PopAsync().ConfigureAwait(true);

                    }


                }
                else
                {
                    // Only reached when validation fails, so the alert lists each validator error
                    // on its own line.
                    string ver = answer.IsValid ? "Success!" : string.Join(Environment.NewLine, answer.Errors);
                    await Application.Current.MainPage.DisplayAlert("Incluir Cliente", ver, "Ok").ConfigureAwait(true);
                }

            }
            catch(Exception Ex)
            {
                Ex.ToString();
                await Application.Current.MainPage.DisplayAlert("Erro!!", "AddClienteAvulso", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
    }









}
