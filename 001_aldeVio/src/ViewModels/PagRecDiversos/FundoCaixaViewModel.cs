/*
 * Records a positive cash amount as a new row in the caixa table, then optionally prints a receipt
 * for it. The operator's entry, bound to DINHEIRO, is written straight into the single TAB_CAIXA
 * object the class keeps. FINALIZARCOMMAND runs ExecuteFinalizarCommand, which stamps that record
 * with the operator, a fresh sequence number and timestamps. It then inserts the record through
 * ICaixaRepository, logs an occurrence, offers a receipt and navigates home. IsBusy and
 * LoadingMessage drive the busy display, and the back command is ignored while IsBusy is true.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using aldeVio.Services.Caixa;
using Xamarin.Forms;
using aldeVio.Models;
using aldeVio.Utils;
using System.Runtime.CompilerServices;
namespace aldeVio.ViewModels.PagRecDiversos
{
    public class FundoCaixaViewModel : INotifyPropertyChanged
    {

        public INavigation _navigation;
        public ICaixaRepository _caixaRepository;
        public string loadingMessage;
        private bool isbusy;
        //************************************************************************************
        public ICommand FINALIZARCOMMAND { get; private set; }
        public ICommand BACKTOHOME { get; private set; }
        //----------------------------------------------
        TAB_CAIXA _caixa = new TAB_CAIXA();
        //----------------------------------------------
        public FundoCaixaViewModel(INavigation navigation)
        {
            _navigation = navigation;
            // ExecuteFinalizarCommand catches every exception itself, so none escapes through this
            // async lambda.
            FINALIZARCOMMAND = new Command(async () => await ExecuteFinalizarCommand().ConfigureAwait(true));
            BACKTOHOME = new Command(() => VoltarInicio());
            _caixaRepository = new CaixaRepository();
        }
        //----------------------------------------------
        private void VoltarInicio()
        {
            // While a save or print is running, the back command does nothing.
            if (!IsBusy)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }
        //----------------------------------------------
        public ICommand LIMPARCOMMAND => new Command(() => DINHEIRO = 0);
        //-----------------------------------------------
        public async Task ExecuteFinalizarCommand()
        {
            // A second tap while a save or print is running returns at once, so a second record is
            // not inserted. This return is outside the try, so the finally below does not run for
            // it.
            if (IsBusy)
                return;
            try
            {
                // Only a positive amount is saved. Zero, such as the value left by LIMPARCOMMAND,
                // or a negative value goes to the else branch and shows the incomplete-value
                // alert.
                if (DINHEIRO > 0)
                {
                    IsBusy = true;
                    LoadingMessage = "Armazenando...";
                    await Task.Delay(App.DelayIsBusy);
                    _caixa.OPERADOR = App.COD_OPERADOR;
                    _caixa.NOME_OPERADOR = App.NOME_OPERADOR;
                    // A new sequence number is fetched on every save, before the record is
                    // inserted.
                    _caixa.SEQUENCIAL = await Pega_Sequencial.Pega_SEQUENCIAL_FUNDO(true).ConfigureAwait(true);
                    //------------------------------------------
                    _caixa.DATA_MOVIMENTO = DateTime.Now;
                    _caixa.DATA_ENTRADA = DateTime.Now;
                    _caixa.DATA_HORA_VALIDADO = DateTime.Now;
                    // Operation code 32 is also the code passed to Grava_Ocorrencia below, so the
                    // stored row and the logged occurrence must be changed together.
                    _caixa.TIPO_OPERACAO = 32;
                    _caixa.Id = null;
                    //----------------------------- Grava registro na Tabela Caixa
                    await _caixaRepository.InsertCaixa(_caixa).ConfigureAwait(true);

                    await GravaOcorrencia.Grava_Ocorrencia(32, 0).ConfigureAwait(true);
                    //------------------------------------------
                    IsBusy = false;
                    // The busy state is cleared before the print question, so the question is
                    // asked while IsBusy is false.
                    LoadingMessage = string.Empty;

                    // The receipt prompt appears only when the app is set to use a printer.
                    // Otherwise the flow goes straight home.
                    if (App.USA_IMPRESSORA)
                    {
                        var Imprime = await Application.Current.MainPage.DisplayAlert("Recibo", "Deseja imprimir o Recibo ?", "Sim", "Não").ConfigureAwait(true);
                        if (Imprime)
                        {
                            IsBusy = true;
                            LoadingMessage = "Imprimindo...";
                            await Task.Delay(App.DelayIsBusy);

                            ImprimeRecibo impRecibo = new ImprimeRecibo();
                            // -------------------------------------------------------------------- Imprime
                            bool Imprimiu = await impRecibo.Imprime_Recibo_Caixa("Fundo Caixa", _caixa, null, null, null).ConfigureAwait(true);
                            // A failed print only raises an alert. The record is already saved, so
                            // the flow still returns home.
                            if (!Imprimiu)
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro !", "Verificar se Impressora foi Programada (Programação -> Configurar Impressora) !!!!", "OK").ConfigureAwait(true);
                            }
                        }
                    }

                    IsBusy = false;
                    LoadingMessage = string.Empty;
                    BackToHome.VoltarNome(_navigation);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Recebimento", "Valor INCOMPLETO ou não informado", "OK").ConfigureAwait(true);
                    LoadingMessage = string.Empty;
                    IsBusy = false;
                    // The entered value is left in place, and the screen stays open for
                    // correction.
                    await Task.Delay(80);
                }
            }
            catch
            {
                // Any exception from the sequence fetch, insert, logging or printing ends here.
                // The user sees only this short tag and stays on the screen.
                await Application.Current.MainPage.DisplayAlert("Erro !", "FundoCxFinalizar", "OK").ConfigureAwait(true);
            }
            finally
            {
                // Runs on every path inside the try, so IsBusy is never left true after a failure.
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }

        //-----------------------
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        //-----------------------
        public event PropertyChangedEventHandler PropertyChanged;

        public decimal DINHEIRO
        {
            // The amount lives only in _caixa, so the entry field and LIMPARCOMMAND both change
            // the record that gets inserted.
            get => _caixa.DINHEIRO;
            set
            {
                _caixa.DINHEIRO = value;
                NotifyPropertyChanged("DINHEIRO");
            }
        }

        public string LoadingMessage
        {
            get => loadingMessage;
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged("LoadingMessage");
            }
        }
        public bool IsBusy
        {
            get => isbusy;
            set
            {
                isbusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }
    }
}
