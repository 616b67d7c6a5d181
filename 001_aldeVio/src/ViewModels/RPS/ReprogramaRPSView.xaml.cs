/*
 * Drives a screen that edits the RPS series and sequential number stored in one sequential record.
 * PEGA_TAB_SEQUENCIAL loads that record and creates a default one when the stored record has no
 * IDENTIFICADOR. When a record exists, it copies the record's values into SERIE_RPS and
 * SEQUENCIAL_RPS, which read and write _sequencial. FINALIZARCOMMAND validates those values,
 * writes them onto the record held in _sequencialTemp, saves it, optionally prints a receipt and
 * returns home. The load must run first; otherwise the save gets the blank initial record.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

using aldeVio.Models;
using aldeVio.Services.Sequencial;
using aldeVio.Utils;

namespace aldeVio.ViewModels.RPS
{
    public class ReprogramaRPSViewModel : INotifyPropertyChanged
    {
        public INavigation _navigation;
        /// <summary>
        /// Used for the save; loading creates its own separate repository instance.
        /// </summary>
        public ISequencialRepository _rpsRepository;

        public ICommand BACKTOHOME { get; private set; }
        public ICommand FINALIZARCOMMAND { get; set; }
        public ICommand PEGA_TAB_SEQUENCIAL { get; set; }

        /// <summary>
        /// Backing object for SERIE_RPS and SEQUENCIAL_RPS, and the object passed to receipt
        /// printing.
        /// </summary>
        public TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();
        /// <summary>
        /// The record that gets saved; blank until ExecutePegaSequencialCommand replaces it with
        /// the loaded or newly created record.
        /// </summary>
        public TAB_SEQUENCIAL _sequencialTemp = new TAB_SEQUENCIAL();

        public ReprogramaRPSViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _rpsRepository = new SequencialRepository();

            BACKTOHOME = new Command(() => VoltarInicio());
            FINALIZARCOMMAND = new Command(async () => await ExecuteFinalizarCommand());
            PEGA_TAB_SEQUENCIAL = new Command(async () => await ExecutePegaSequencialCommand());
        }

        /// <summary>
        /// Ignored while IsBusy is true, so the back action cannot leave during an update or print.
        /// </summary>
        private void VoltarInicio()
        {
            if (!IsBusy)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }

        public async Task ExecutePegaSequencialCommand()
        {
            try
            {
                ISequencialRepository _sequencialRepository = new SequencialRepository();
                TAB_SEQUENCIAL sequencialAtual = await _sequencialRepository.GetAllSequencial();
                TAB_SEQUENCIAL sequencial = new TAB_SEQUENCIAL();

                // A record without IDENTIFICADOR counts as absent; in this branch the screen
                // fields are not filled and keep their current values.
                if (sequencialAtual.IDENTIFICADOR == null)
                {
                    sequencial = await _sequencialRepository.CriaPadraoSequencial();
                }
                else
                {
                    sequencial = sequencialAtual;
                    SERIE_RPS = sequencial.SERIE_RPS;
                    SEQUENCIAL_RPS = sequencial.SEQUENCIAL_RPS;
                }

                _sequencialTemp = sequencial;
            }
            catch
            {
                // Any exception ends here and leaves _sequencialTemp unchanged, including the one
                // raised when a null result from GetAllSequencial is dereferenced.
                await Application.Current.MainPage.DisplayAlert("Erro!!", "PegaSeqRPS", "OK");
            }
        }

        public ICommand LIMPARCOMMAND
        {
            get
            {
                // A new Command is built on every read; going through the setters also clears
                // _sequencial.
                return new Command(() =>
                {
                    SERIE_RPS = "";
                    SEQUENCIAL_RPS = 0;
                });
            }
        }

        public async Task ExecuteFinalizarCommand()
        {
            try
            {
                // Runs before any busy state is set; the finally block still runs on this return.
                if (string.IsNullOrEmpty(SERIE_RPS) || SEQUENCIAL_RPS == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Verificar", "Informar SÉRIE e SEQUENCIAL", "OK");
                    return;
                }

                // Negative values pass the first check but fail here: SERIE_RPS "A" with
                // SEQUENCIAL_RPS -5 is not zero, fails SEQUENCIAL_RPS > 0 and gets the
                // incomplete-value alert.
                if (SERIE_RPS.Length > 0 && SEQUENCIAL_RPS > 0)
                {
                    IsBusy = true;
                    LoadingMessage = "Atualizando...";
                    await Task.Delay(App.DelayIsBusy);

                    // Only these two fields change; the record's other fields stay as loaded.
                    _sequencialTemp.SERIE_RPS = SERIE_RPS;
                    _sequencialTemp.SEQUENCIAL_RPS = SEQUENCIAL_RPS;
                    await _rpsRepository.UpdateSequencial(_sequencialTemp);

                    IsBusy = false;
                    LoadingMessage = string.Empty;

                    // Navigation home follows whether or not printing is offered, chosen or
                    // succeeds.
                    if (App.USA_IMPRESSORA)
                    {
                        bool imprimir = await Application.Current.MainPage.DisplayAlert("Recibo", "Deseja imprimir o Recibo ?", "Sim", "Não");
                        if (imprimir)
                        {
                            IsBusy = true;
                            LoadingMessage = "Imprimindo...";
                            await Task.Delay(App.DelayIsBusy);

                            ImprimeRecibo impressao = new ImprimeRecibo();
                            // At this point _sequencial holds the same series and sequential that
                            // were just saved.
                            bool imprimiu = await impressao.Imprime_Serie_RPS(_sequencial);

                            IsBusy = false;
                            LoadingMessage = string.Empty;

                            if (!imprimiu)
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro !", "Verificar se Impressora foi Programada (Programação -> Configurar Impressora) !!!!", "OK");
                            }
                        }
                    }

                    BackToHome.VoltarNome(_navigation);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Recebimento", "Valor INCOMPLETO", "OK");
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "FinalizarCmd", "OK");
            }
            finally
            {
                // Clears the busy state on every exit, including the validation return and
                // exceptions.
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }

        public string SERIE_RPS
        {
            get
            {
                return _sequencial.SERIE_RPS;
            }
            set
            {
                // Stored upper-cased, so "ab1" becomes "AB1"; a null value throws from ToUpper.
                _sequencial.SERIE_RPS = value.ToUpper();
                NotifyPropertyChanged();
            }
        }

        public int SEQUENCIAL_RPS
        {
            get
            {
                return _sequencial.SEQUENCIAL_RPS;
            }
            set
            {
                _sequencial.SEQUENCIAL_RPS = value;
                NotifyPropertyChanged();
            }
        }

        public string loadingMessage;
        public string LoadingMessage
        {
            get { return loadingMessage; }
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged();
            }
        }

        private bool isbusy;
        public bool IsBusy
        {
            get { return isbusy; }
            set
            {
                isbusy = value;
                NotifyPropertyChanged();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter notifies for
        /// itself.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
