/*
 * Drives the detail screen for one operator passed in from the list. The constructor points
 * _operador at that operator and wires the update, delete and back commands. UpdateOperador
 * validates, removes accents from the name and saves. When the edited operator is the one in the
 * current session, it also refreshes App.NOME_OPERADOR before leaving the page. DeleteOperador
 * asks for confirmation, deletes and leaves the page, and IsBusy blocks each command while another
 * runs.
 */
using FluentValidation.Results;
using aldeVio.Models;
using aldeVio.Services.Operadores;
using aldeVio.Utils;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using aldeVio.Validator.Operadores;

namespace aldeVio.ViewModels.Operadores
{
    class DetalheOperadorViewModel : BaseOperadorViewModel
    {
        public ICommand BACKTOHOME { private set; get; }
        public ICommand UpdateOperadorCommand { private set; get; }
        public ICommand DeleteOperadorCommand { private set; get; }

        public DetalheOperadorViewModel(INavigation navigation, TAB_OPERADORES selectedOperador)
        {
            _navigation = navigation;
            _operadorValidator = new OperadorValidator();
            _operador = new TAB_OPERADORES();
            // This replaces the empty record created just above, so the bound properties read and
            // write the selected operator.
            _operador = selectedOperador;
            _operadorRepository = new OperadorRepository();
            UpdateOperadorCommand = new Command(async () => await UpdateOperador().ConfigureAwait(true));

            DeleteOperadorCommand = new Command(async () => await DeleteOperador().ConfigureAwait(true));

            BACKTOHOME = new Command(() => VoltarInicio());
        }

        /// <summary>
        /// This is blocked while busy, so the user cannot navigate away during a save or delete.
        /// </summary>
        void VoltarInicio()
        {
            if (IsBusy)
            {
                return;
            }
            else BackToHome.VoltarNome(_navigation);
                
        }
        private async Task UpdateOperador()
        {
            // The busy check sits outside the try, so a refused second call skips the finally and
            // leaves the running operation's busy state untouched.
            if (IsBusy)
                return;
            try
            {  

                ValidationResult result = _operadorValidator.Validate(_operador);

                if (result.IsValid)
                {
                            //--------------
                            LoadingMessage = "Alterando...";
                            IsBusy = true;
                            await Task.Delay(App.DelayIsBusy);



                            //--------------------
                            _operador.NOME_OPERADOR =  formatar_string.RemoverAcentuacao(_operador.NOME_OPERADOR);

                            // The name is changed before saving, so the stored record and the
                            // refreshed App name below use the same text.
                            await _operadorRepository.UpdateOperador(_operador).ConfigureAwait(true);
                            // This raises OperadorList on this view model after the save; no list
                            // is reloaded here.
                            NotifyPropertyChanged("OperadorList");

                            // The app-wide name is refreshed only when the edited operator's code
                            // matches the current session's App.COD_OPERADOR.
                            if (App.COD_OPERADOR == _operador.CODIGO_OPERADOR)
                            {
                                // Names longer than 8 characters are cut to the first 8:
                                // "FRANCISCO" (9) becomes "FRANCISC", while "ANA" is kept whole.
                                if (_operador.NOME_OPERADOR.Length > 8)
                                {
                                    App.NOME_OPERADOR = _operador.NOME_OPERADOR.Substring(0, 8);
                                }
                                else
                                { App.NOME_OPERADOR = _operador.NOME_OPERADOR;  }

                            }


                            await _navigation.PopAsync().ConfigureAwait(true);

                }
                else
                {
                    // Each validation failure goes onto its own line of the alert.
                    string resultado = result.IsValid ? "Success!" : string.Join(Environment.NewLine, result.Errors);
                    await Application.Current.MainPage.DisplayAlert("Adiciona Operador", resultado, "Ok").ConfigureAwait(true);


                }
            }
            catch
            {
                // Any exception from validation, saving or navigation shows a fixed message naming
                // this method.
                await Application.Current.MainPage.DisplayAlert("Erro !", "UpdateOperador", "OK").ConfigureAwait(true);
            }
            finally
            {
                // Runs on every exit path after the busy check.
                LoadingMessage = string.Empty;
                IsBusy = false;
            }


        }

        private async Task DeleteOperador()
        {
            if (IsBusy)
                return;
            try
            {
                // Nothing is deleted and no busy state is shown unless the user confirms.
                bool answer = await Application.Current.MainPage.DisplayAlert("Detalhe do Operador", "Apaga Operador ?", "OK", "Cancelar").ConfigureAwait(true);
                if (answer)
                {

                    // ******************************************

                    LoadingMessage = "Apagando...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);
                    //-------------------------

                    await _operadorRepository.DeleteOperador(_operador).ConfigureAwait(true);
                    NotifyPropertyChanged("OperadorList");
                    // The page is popped only after the delete returns. An exception skips the pop
                    // and shows the alert below instead.
                    await _navigation.PopAsync().ConfigureAwait(true);
                }


            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "DeleteOperador", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }




        }



    }
}
