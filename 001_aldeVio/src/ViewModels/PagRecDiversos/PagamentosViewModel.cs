/*
 * Withdraws cash and cheque amounts from the till after loading the current balance from a remote
 * service. The constructor starts ExecutePegasaldoCommand, which posts a store and identifier
 * request and keeps the returned TAB_CAIXA in SaldoCaixa. It also shows that balance's DINHEIRO
 * and CHEQUE through SALDO_DINHEIRO and SALDO_CHEQUE, and pops the page when there is nothing to
 * withdraw or the request fails. Entered amounts and the card choice are written straight into
 * _caixa. ExecuteFinalizarCommand checks those amounts against SaldoCaixa and negates them before
 * the insert. It then logs an occurrence, optionally prints a receipt and returns home.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using aldeVio.Services.Caixa;
using Xamarin.Forms;
using aldeVio.Services;
using aldeVio.Models;
using aldeVio.Utils;
using aldeVio.Helpers;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace aldeVio.ViewModels.PagRecDiversos
{
    public class PagamentosViewModel : INotifyPropertyChanged
    {

        public INavigation _navigation;
        public ICartaoRepository _cartaoRepository;
        public ICaixaRepository _caixaRepository;
        List<TAB_CARTOES> _cartaoList;
        TAB_CARTOES _selectedCartao;
        public string loadingMessage;
        private bool isbusy;

        /// <summary>
        /// These fields back the displayed balances. They hold copies of SaldoCaixa's values, and
        /// the save check does not read them.
        /// </summary>
        private decimal saldodin;
        private decimal saldochq;
        //************************************************************************************
        public ICommand FINALIZARCOMMAND { get; set; }
        public ICommand BACKTOHOME { get; private set; }
        // --------------------------------------------------
        TAB_CAIXA _caixa = new TAB_CAIXA();
        /// <summary>
        /// Holds the balance returned by the server, which ExecuteFinalizarCommand compares the
        /// entered amounts against. Until the balance request completes, it is just a newly
        /// constructed TAB_CAIXA.
        /// </summary>
        TAB_CAIXA SaldoCaixa = new TAB_CAIXA();
        //************************************************************************************
        public PagamentosViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _cartaoRepository = new CartaoRepository();
            FINALIZARCOMMAND = new Command(async () => await ExecuteFinalizarCommand().ConfigureAwait(true));
            BACKTOHOME = new Command(() => VoltarInicio());
            _caixaRepository = new CaixaRepository();
            // The returned task is not awaited, so the constructor returns while the request is
            // still running. SaldoCaixa and the balance properties are filled in later, and that
            // method may pop this page.
            ExecutePegasaldoCommand().ConfigureAwait(true);
        }
        //-------------------------------------------
        public async Task ExecutePegasaldoCommand()
        {
            try
            {
                // IsBusy is set before the request, so the back command is ignored until the
                // balance has loaded or failed.
                IsBusy = true;
                LoadingMessage = "Saldo...";
                await Task.Delay(App.DelayIsBusy);
                DatabaseHelper SBuscaServerDB = new DatabaseHelper();
                await SBuscaServerDB.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                //--------------------------Pega Saldo na Nuvem
                string urlsaldo = aldeVio.Helpers.Nuvem.Url(@"https://saldo-servidor.example/SaldoCaixa");
                // The authorized CPF/CNPJ and the selected store identify whose balance is
                // requested. The remaining three fields are sent as 0.
                var p_result = new PEDE_REL_CAIXA
                {
                    IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ,
                    NUMERO_LOJA = App.LOJA_SELECIONADA,
                    COD_PROG = 0,
                    DIA_PER = 0,
                    EXECUTAR_FECHAMENTO = 0
                };
                // The request is sent as indented UTF-8 JSON. DateTimeZoneHandling.Unspecified
                // keeps DateTime values from being converted to another time zone during
                // serialization.
                var jsonr = new StringContent(JsonConvert.SerializeObject(p_result, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified }), Encoding.UTF8, "application/json");
                HttpClient client = new HttpClient();
                // The response is awaited before execution continues.
                HttpResponseMessage response = await client.PostAsync(urlsaldo, jsonr).ConfigureAwait(true);
                //-------------------------------------------------------
                if (response.IsSuccessStatusCode)
                {
                    var contentSaldo = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    SaldoCaixa = JsonConvert.DeserializeObject<TAB_CAIXA>(contentSaldo);
                    // Only DINHEIRO and CHEQUE are copied for display. Any card value in the
                    // response stays in SaldoCaixa and is never checked later.
                    SALDO_DINHEIRO = SaldoCaixa.DINHEIRO;
                    SALDO_CHEQUE = SaldoCaixa.CHEQUE;
                    // When both balances are zero there is nothing to withdraw, so the user is
                    // told and the page is popped. IsBusy is cleared first, so the alert is shown
                    // while the screen is not busy.
                    if (SaldoCaixa.DINHEIRO == 0 && SaldoCaixa.CHEQUE == 0)
                    {
                        IsBusy = false; LoadingMessage = "";
                        await Application.Current.MainPage.DisplayAlert("Aviso !!", "Não existem valores para Sangria", "Ok").ConfigureAwait(true);
                        await _navigation.PopAsync();
                        return;
                    }
                }
                else
                {
                    // The error body is read but discarded. The user gets a generic cloud error,
                    // and the page is popped just as in the empty-balance case.
                    await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    IsBusy = false; LoadingMessage = "";
                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                    await _navigation.PopAsync().ConfigureAwait(true);
                    return;
                }
            }
            catch
            {
                // Exceptions such as a network failure or unreadable JSON only raise an alert.
                // Unlike the failed-status branch, the page is not popped, and SaldoCaixa keeps
                // whatever it held before.
                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = "";
            }
        }
        //************************************************************************************
        private void VoltarInicio()
        {
            // While a balance load or a save is running, the back command does nothing.
            if (!IsBusy)
            {
                BackToHome.VoltarNome(_navigation);
            }

        }
        //************************************************************************************
        public ICommand LIMPARCOMMAND => new Command(() =>
        {
            // Each field is cleared through its property, so each one raises its own change
            // notification. NOME_CARTAO and SelectedCartao are left unchanged.
            DINHEIRO = 0;
            CHEQUE = 0;
            CARTAO = 0;
            COD_CARTAO = 0;
        });
        //************************************************************************************
        public async Task ExecuteFinalizarCommand()
        {
            try
            {
                // Each kind of money is checked separately against the loaded balance. With 100 in
                // cash and 50 in cheques, 120 cash or 60 in cheques is refused, while 100 cash
                // plus 50 cheque passes. CARTAO is not checked here.
                if (_caixa.DINHEIRO > SaldoCaixa.DINHEIRO || _caixa.CHEQUE > SaldoCaixa.CHEQUE)
                {
                    await Application.Current.MainPage.DisplayAlert("Aviso !!", "Valor informado ACIMA do Saldo", "Ok").ConfigureAwait(true);
                    return;
                }

                // Cash or cheque must be positive; a card amount alone counts as no value.
                if (_caixa.DINHEIRO > 0 || _caixa.CHEQUE > 0)
                {
                    // Amounts are stored as negatives so the row subtracts from the balance. For
                    // example, 40 cash and 10 cheque are inserted and printed as -40 and -10.
                    // These values stay negated in _caixa after the save.
                    _caixa.DINHEIRO *= -1;
                    _caixa.CHEQUE *= -1;
                    _caixa.CARTAO *= -1;
                    IsBusy = true;
                    LoadingMessage = "Armazenando...";
                    await Task.Delay(App.DelayIsBusy);
                    _caixa.OPERADOR = App.COD_OPERADOR;
                    _caixa.NOME_OPERADOR = App.NOME_OPERADOR;
                    // This uses the SANGRIA sequence rather than the FUNDO one, fetched just
                    // before the insert.
                    _caixa.SEQUENCIAL = await Pega_Sequencial.Pega_SEQUENCIAL_SANGRIA(true).ConfigureAwait(true);

                    //------------------------------------------
                    _caixa.DATA_MOVIMENTO = DateTime.Now;
                    _caixa.DATA_ENTRADA = DateTime.Now;
                    _caixa.DATA_HORA_VALIDADO = DateTime.Now;
                    // Operation code 31 is also passed to Grava_Ocorrencia below, so the two must
                    // be changed together.
                    _caixa.TIPO_OPERACAO = 31;
                    _caixa.Id = null;
                    //----------------------------- Grava registro na Tabela Caixa
                    await _caixaRepository.InsertCaixa(_caixa).ConfigureAwait(true);

                    await GravaOcorrencia.Grava_Ocorrencia(31, 0).ConfigureAwait(true);
                    //------------------------------------------
                    IsBusy = false;
                    LoadingMessage = string.Empty;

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
                            bool Imprimiu = await impRecibo.Imprime_Recibo_Caixa("Sangria", _caixa, null, null, null).ConfigureAwait(true);
                            // Here the busy state is cleared right after printing, before the
                            // possible error alert, whereas FundoCaixaViewModel clears it only at
                            // the end.
                            IsBusy = false;
                            LoadingMessage = string.Empty;
                            if (!Imprimiu)
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro !", "Verificar se Impressora foi Programada (Programação -> Configurar Impressora) !!!!", "OK").ConfigureAwait(true);
                            }
                        }
                    }
                    // Home navigation happens whether or not a receipt was requested or printed.
                    BackToHome.VoltarNome(_navigation);
                }
                else
                {
                    // Reached when neither cash nor cheque is positive. The screen stays open with
                    // the entered values.
                    await Application.Current.MainPage.DisplayAlert("Recebimento", "Valor INCOMPLETO ou não informado", "OK").ConfigureAwait(true);
                    LoadingMessage = string.Empty;
                    IsBusy = false;
                    await Task.Delay(80).ConfigureAwait(true);
                }
            }
            catch
            {
                // Any failure in the sequence fetch, insert, logging or printing lands here with a
                // short method tag, and the user stays on the screen.
                await Application.Current.MainPage.DisplayAlert("Erro !", "PagamentosFinalizar", "OK").ConfigureAwait(true);
            }
            finally
            {
                // Clears the busy state on every path through the try, including the early return
                // after the over-balance alert.
                LoadingMessage = string.Empty;
                IsBusy = false;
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
            get => _caixa.DINHEIRO;
            set
            {
                _caixa.DINHEIRO = value;
                NotifyPropertyChanged("DINHEIRO");
            }
        }
        public decimal CHEQUE
        {
            get => _caixa.CHEQUE;
            set
            {
                _caixa.CHEQUE = value;
                NotifyPropertyChanged("CHEQUE");
            }
        }
        //---------------------
        bool _tem_cartao { get; set; }
        /// <summary>
        /// A flag with change notification; nothing in this class reads it.
        /// </summary>
        public bool TEM_CARTAO
        {
            set
            {
                _tem_cartao = value;
                NotifyPropertyChanged("TEM_CARTAO");
            }
            get => _tem_cartao;
        }
        //-------------
        public decimal CARTAO
        {
            get => _caixa.CARTAO;
            set
            {
                _caixa.CARTAO = value;
                NotifyPropertyChanged("CARTAO");
            }
        }
        //----------------------------
        public int COD_CARTAO
        {
            get => _caixa.COD_CARTAO;
            set
            {
                _caixa.COD_CARTAO = value;
                NotifyPropertyChanged("COD_CARTAO");
            }
        }
        //------------------
        public List<TAB_CARTOES> CartaoList
        {
            get => _cartaoList;
            set
            {
                _cartaoList = value;
                NotifyPropertyChanged("CartaoList");
            }
        }
        //----------------
        public TAB_CARTOES SelectedCartao
        {
            get => _selectedCartao;
            set
            {
                // A null selection is ignored and the previous card stays selected. The code and
                // name are written straight into _caixa, so only SelectedCartao raises a
                // notification, not COD_CARTAO.
                if (value != null)
                {
                    _selectedCartao = value;
                    _caixa.COD_CARTAO = _selectedCartao.COD_CARTAO;
                    _caixa.NOME_CARTAO = _selectedCartao.NOME_CARTAO;
                    NotifyPropertyChanged("SelectedCartao");
                }
            }
        }
        //----------------------Saldos-------------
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
        /// <summary>
        /// A display-only copy of the server balance, set by ExecutePegasaldoCommand.
        /// </summary>
        public decimal SALDO_DINHEIRO
        {
            get => saldodin;
            set
            {
                saldodin = value;
                NotifyPropertyChanged("SALDO_DINHEIRO");
            }

        }
        //---------------------------------------
        public decimal SALDO_CHEQUE
        {
            get => saldochq;
            set
            {
                saldochq = value;
                NotifyPropertyChanged("SALDO_CHEQUE");
            }

        }

    }
}
