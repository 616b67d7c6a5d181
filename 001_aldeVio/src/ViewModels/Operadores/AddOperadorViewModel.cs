/*
 * Drives the add-operator screen. The constructor starts an empty TAB_OPERADORES record that the
 * inherited properties bind to, and AddCartaoCommand runs ExecuteAddOperadorCommandAsync. That
 * method validates the record and looks up an existing operator by code. If one is found, it shows
 * an alert and leaves the page; otherwise it asks for confirmation, normalises the name, inserts
 * the record and pops the page. IsBusy gates both the save flow and the back-to-home command.
 */
using FluentValidation.Results;
using aldeVio.Services.Operadores;
using aldeVio.Utils;
using aldeVio.Validator.Operadores;
using aldeVio.Views.Oper;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Operadores
{
    public class AddOperadorViewModel : BaseOperadorViewModel
    {
        /// <summary>
        /// Runs the add flow; the private setter means only the constructor assigns it.
        /// </summary>
        public ICommand AddCartaoCommand { private set; get; }
        public ICommand BACKTOHOME { private set; get; }
        public AddOperadorViewModel(INavigation navigation)
        {
            _navigation = navigation; 
            _operadorValidator = new OperadorValidator();
            // This is a fresh empty record for the inherited pass-through properties, so it must
            // exist before the view binds to them.
            _operador = new Models.TAB_OPERADORES();
           
            _operadorRepository = new OperadorRepository();

            // ConfigureAwait(true) resumes on the captured UI context. The flow needs this because
            // it sets bound properties, shows alerts and navigates after each await.
            AddCartaoCommand = new Command(async () => await ExecuteAddOperadorCommandAsync().ConfigureAwait(true));

            BACKTOHOME = new Command(() => VoltarInicio());

        }

        void VoltarInicio()
        {
            // This is ignored while an operation is running, so the user cannot leave the page
            // partway through a save.
            if (IsBusy)
            {
                return;
            }
            else BackToHome.VoltarNome(_navigation);
        }
        async Task ExecuteAddOperadorCommandAsync()
        {
            try
            {


                if (IsBusy)
                    return;

                // Validation runs before IsBusy is set, so an invalid record never shows the
                // loading state.
                ValidationResult result = _operadorValidator.Validate(_operador);
                if (result.IsValid)
                {



                    //-----------------------------

                    LoadingMessage = "Consultando...";
                    IsBusy = true;
                    // Awaiting the delay hands control back to the UI loop, letting bindings react
                    // to IsBusy before the lookup starts.
                    await Task.Delay(App.DelayIsBusy);

                    // The lookup uses the entered code only; password and name are compared only
                    // against the record this lookup returns.
                    var tipocarro = await _operadorRepository.GetOperador(_operador.CODIGO_OPERADOR).ConfigureAwait(true);

                    // A non-null IDENTIFICADOR marks a stored operator. In that case nothing is
                    // inserted, and every branch below ends the same way: clear busy state, show
                    // an alert, pop the page.
                    if (tipocarro.IDENTIFICADOR != null)
                    {
                        // The checks run in the order code, password, name, and the first match
                        // picks the alert text; if none match, the generic message below is shown.
                        if (tipocarro.CODIGO_OPERADOR == _operador.CODIGO_OPERADOR)
                        {
                            // Busy state is cleared before the alert so the loading indicator is
                            // gone while the message shows; the finally block clears it again with
                            // no further effect.
                            LoadingMessage = string.Empty;
                            IsBusy = false;

                            await Application.Current.MainPage.DisplayAlert("Atenção !", "Este CÓDIGO já existe", "OK").ConfigureAwait(true);
                            await _navigation.PopAsync().ConfigureAwait(true);
                            return;
                        }
                        if (tipocarro.SENHA_OPERADOR == _operador.SENHA_OPERADOR)
                        {
                            LoadingMessage = string.Empty;
                            IsBusy = false;

                            await Application.Current.MainPage.DisplayAlert("Atenção !", "Esta SENHA já existe", "OK").ConfigureAwait(true);
                            await _navigation.PopAsync().ConfigureAwait(true);
                            return;
                        }
                        if (tipocarro.NOME_OPERADOR == _operador.NOME_OPERADOR)
                        {
                            LoadingMessage = string.Empty;
                            IsBusy = false;

                            await Application.Current.MainPage.DisplayAlert("Atenção !", "Este NOME já existe", "OK").ConfigureAwait(true);
                            await _navigation.PopAsync().ConfigureAwait(true);
                            return;
                        }

                        LoadingMessage = string.Empty;
                        IsBusy = false;

                        await Application.Current.MainPage.DisplayAlert("Atenção !", "Este Operador já existe", "OK").ConfigureAwait(true);
                        await _navigation.PopAsync().ConfigureAwait(true);
                        return;

                    }




                    //--------------------------
                    //----- SALVAR
                    if (await Application.Current.MainPage.DisplayAlert("Adiciona Operador", "Deseja salvar este Operador ?", "OK", "Cancelar").ConfigureAwait(true))
                    {

                        // ******************************************

                        LoadingMessage = "Incluindo...";
                        // This block runs only when the user confirms; Cancel leaves the page open
                        // with nothing saved.
                        IsBusy = true;
                        await Task.Delay(App.DelayIsBusy);

                        //-----------------
                        _operador.NOME_OPERADOR = formatar_string.RemoverAcentuacao(_operador.NOME_OPERADOR);

                        // _operador is replaced by the object the repository returns, so the bound
                        // properties read that object from here on.
                        var gi = await _operadorRepository.InsertOperador(_operador).ConfigureAwait(true);
                        _operador = gi;

                        await _navigation.PopAsync().ConfigureAwait(true);

                    }


                }
                else
                {
                    // Each validation failure becomes one line of the alert text.
                    string resultado = result.IsValid ? "Success!" : string.Join(Environment.NewLine, result.Errors);

                    await Application.Current.MainPage.DisplayAlert("Adiciona Operador", resultado, "Ok").ConfigureAwait(true);


                }
            }
            catch
            {
                // Any exception from lookup, insert, alerts or navigation lands here with a fixed
                // message, and then finally clears the busy state.
                await Application.Current.MainPage.DisplayAlert("Erro !", "ExecuteAddModelo", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
    }
}
