/*
 * Drives a screen where a TAB_CONVENIO entry's outstanding debts are paid. Cards and entries are
 * loaded first, and the entry list can be filtered by name. Picking an entry loads its
 * TAB_CONVENIO_DEBITOS and sums them into TOTAL_DA_CONTA. Cash, cheque, card, change and the
 * amount owed are all held in one shared TAB_CAIXA instance, _caixa, which the bound properties
 * read and write and which ExecuteFinalizarCommand later inserts. Finishing records the cash
 * movement and the payment, logs an occurrence, deletes the stored debts, optionally prints a
 * receipt and issues an RPS or service note, then returns home, with IsBusy and LoadingMessage
 * raised around the slow steps.
 */
using aldeVio.Helpers;
using aldeVio.Models;
using aldeVio.Services;
using aldeVio.Services.Caixa;
using aldeVio.Services.Convenios;
using aldeVio.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace aldeVio.ViewModels.PagRecDiversos
{
    /// <summary>
    /// Implements INotifyPropertyChanged by hand; each setter passes its own property name as a
    /// string to NotifyPropertyChanged.
    /// </summary>
    public class RecConvenioViewModel : INotifyPropertyChanged
    {
        public INavigation _navigation;
        public ICartaoRepository _cartaoRepository;
        public ICaixaRepository _caixaRepository;

        public IConvenioRepository _convenioRepository;

        /// <summary>
        /// The single record behind DINHEIRO, CHEQUE, CARTAO, COD_CARTAO, NOME_CARTAO, TROCO and
        /// TOTAL_DA_CONTA. The same instance is passed to InsertCaixa on finish, so its values at
        /// that moment are what gets stored.
        /// </summary>
        TAB_CAIXA _caixa = new TAB_CAIXA();

        //  =====================================    LISTAS   ===================================

        List<TAB_CONVENIO> CONVENIO_TEMP;

        /// <summary>
        /// Debts of the currently selected entry, replaced on each selection. Printing checks it
        /// for null and empty before offering anything.
        /// </summary>
        List<TAB_CONVENIO_DEBITOS> DEBITOS_CONVENIO;

        List<TAB_CARTOES> _cartaoList;
        TAB_CARTOES _selectedCartao;

        List<TAB_CONVENIO> _convenioList;
        TAB_CONVENIO _selectedConvenioItem;

        //   =======================================================================================
        string _searchText;

        // =========================    COMMAND'S    =============================================
        public ICommand FINALIZARCOMMAND { get; set; }
        public ICommand BACKTOHOME { get; private set; }

        public ICommand PRINT_DEBITOS_COMMAND { get; set; }

        public ICommand CarregaViewsCommand { get; set; }

        // ==========================    LOADING   ================================================
        public string loadingMessage;
        private bool isbusy;
        // ======================================================================================
        // CONSTRUTOR
        public RecConvenioViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _cartaoRepository = new CartaoRepository();
            _convenioRepository = new ConvenioRepository();

            // Commands wrap the async methods in async lambdas. ConfigureAwait(true) resumes on
            // the captured context, so the bound properties set after each await are changed back
            // there.
            CarregaViewsCommand = new Command(async () => await ExecuteCarregaViewsCommandAsync().ConfigureAwait(true));
            FINALIZARCOMMAND = new Command(async () => await ExecuteFinalizarCommand().ConfigureAwait(true));
            PRINT_DEBITOS_COMMAND = new Command(async () => await ImprimirDebitosCommand().ConfigureAwait(true));

            _caixaRepository = new CaixaRepository();
            BACKTOHOME = new Command(() => VoltarInicio());
        }
        // =======================================================================================
        private void VoltarInicio()
        {
            BackToHome.VoltarNome(_navigation);
        }
        //   ====================================================================================
        public async Task<bool> ImprimirDebitosCommand()
        {
            try
            {
                // Printing is offered only when debts are loaded and an entry is selected.
                // Otherwise the method does nothing and still returns true, as it also does after
                // an error handled in the catch.
                if(DEBITOS_CONVENIO != null && DEBITOS_CONVENIO.Count > 0 && SelectedConvenioItem != null)
                {
                    // Busy state is cleared before the yes/no prompt and raised again only once
                    // the user agrees to print.
                    IsBusy = false;
                    LoadingMessage = string.Empty;
                    // With App.USA_IMPRESSORA off, no prompt appears and nothing is printed.
                    if (App.USA_IMPRESSORA)
                    {
                        if (await Application.Current.MainPage.DisplayAlert("Débitos", "Deseja imprimir os Débitos ?", "Sim", "Não").ConfigureAwait(true))
                        {
                            IsBusy = true;
                            LoadingMessage = "Imprimindo...";
                            await Task.Delay(App.DelayIsBusy);

                            ImprimeRecibo cupom = new ImprimeRecibo();
                            // A false result from the print helper is shown as a printer-setup
                            // message; an exception goes to the catch instead.
                            bool cc = await cupom.Imprime_Debitos_Convenio(DEBITOS_CONVENIO, SelectedConvenioItem).ConfigureAwait(true);
                            IsBusy = false;
                            LoadingMessage = string.Empty;

                            if (!cc)
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro !", "Verificar se Impressora foi Programada (Programação -> Configurar Impressora) !!!!", "OK").ConfigureAwait(true);
                            }
                        }
                    }

                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "ImprimairDebitosConv", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
            return true;
        }
        // ====================================================================================================
        public async Task ExecuteCarregaViewsCommandAsync()
        {
            // Cards load before the entries. Each load sets and clears IsBusy itself, so the busy
            // state drops briefly between the two.
            await ExecuteLoadCartaoCommandAsync().ConfigureAwait(true);
            await ExecuteLoadConvenioCommandAsync().ConfigureAwait(true);
        }
        // ====================================================================================

        async Task ExecuteLoadConvenioCommandAsync()
        {
            try
            {
                LoadingMessage = "Carregando...";
                IsBusy = true;
                // Pauses for App.DelayIsBusy after raising IsBusy, giving the view a moment to
                // show the loading state before the repository call; the other loads and steps
                // follow the same pattern.
                await Task.Delay(App.DelayIsBusy);

                List<TAB_CONVENIO> _tmplist = await _convenioRepository.GetAllConvenio().ConfigureAwait(true);

                ConvenioList = _tmplist;
                // CONVENIO_TEMP keeps the full unfiltered list. SearchUserText filters from it and
                // only replaces ConvenioList, so narrowing a search and then clearing it brings
                // every entry back.
                CONVENIO_TEMP = ConvenioList;
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "CarregarConvenios", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
        //   ====================================================================================
        async Task ExecuteLoadCartaoCommandAsync()
        {
            try
            {
                LoadingMessage = "Carregando Cartões...";
                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);

                List<TAB_CARTOES> _tmplist = await _cartaoRepository.GetAllCartao().ConfigureAwait(true);

                CartaoList = _tmplist;
                // TEM_CARTAO is only ever set to true here; an empty card list leaves it at its
                // prior value.
                if (CartaoList.Count > 0)
                {
                    TEM_CARTAO = true;
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "CarregarCartao", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }

        // =====================================================================================
        // LIMPAR DINHEIRO, CARTAO E CHEQUE

        public ICommand LIMPARCOMMAND
        {
            get
            {
                // A new Command is built on each read of the property. It zeroes the three tenders
                // and the card choice in _caixa, but leaves TROCO and TOTAL_DA_CONTA as they were.
                return new Command(() =>
                {
                    DINHEIRO = 0;
                    CHEQUE = 0;
                    CARTAO = 0;
                    COD_CARTAO = 0;
                    NOME_CARTAO = "";
                    CONVENIO_SELECIONADO = false;  // PERMITE SELECIONAR ALGUM ITEM
                });
            }
        }

        // ====================================================================================
        public ICommand REPETE_DINHEIRO
        {
            get
            {
                return new Command(() =>
                {
                    // With no cash entered, one tap fills cash with the whole total; for example,
                    // total 80.00 gives cash 80.00.
                    if (DINHEIRO == 0)
                    {
                        DINHEIRO = TOTAL_DA_CONTA;
                    }
                    else
                    {
                        // Cash above the total sets TROCO to the difference and keeps the cash
                        // amount itself; total 80.00 with cash 100.00 gives change 20.00.
                        if (DINHEIRO > TOTAL_DA_CONTA)
                        {
                            TROCO = DINHEIRO - TOTAL_DA_CONTA;
                        }
                        else
                        {
                            // Otherwise cash is topped up to cover what the other tenders leave
                            // owed. For example, total 100.00 with cash 30.00 and cheque 20.00
                            // sets cash to 80.00.
                            if ((DINHEIRO + CHEQUE + CARTAO) <= TOTAL_DA_CONTA)
                            {
                                DINHEIRO = TOTAL_DA_CONTA - (CHEQUE + CARTAO);
                            }
                        }
                    }
                });
            }
        }
        // ====================================================================================
        public ICommand REPETE_CHEQUE
        {
            get
            {
                return new Command(() =>
                {
                    // Same pattern as REPETE_DINHEIRO without the change step. An empty cheque
                    // takes the whole total; otherwise it becomes what cash and card leave owed,
                    // so total 100.00 with cash 60.00 and cheque 10.00 sets cheque to 40.00. When
                    // the three tenders already exceed the total, nothing changes.
                    if (CHEQUE == 0)
                    {
                        CHEQUE = TOTAL_DA_CONTA;
                    }
                    else
                    {
                        if ((DINHEIRO + CHEQUE + CARTAO) <= TOTAL_DA_CONTA)
                        {
                            CHEQUE = TOTAL_DA_CONTA - (DINHEIRO + CARTAO);
                        }
                    }
                });
            }
        }
        // ====================================================================================
        public ICommand REPETE_CARTAO
        {
            get
            {
                return new Command(() =>
                {
                    // Mirrors REPETE_CHEQUE for the card amount: total 100.00 with cash 30.00,
                    // cheque 20.00 and card 5.00 sets card to 50.00.
                    if (CARTAO == 0)
                    {
                        CARTAO = TOTAL_DA_CONTA;
                    }
                    else
                    {
                        if ((DINHEIRO + CHEQUE + CARTAO) <= TOTAL_DA_CONTA)
                        {
                            CARTAO = TOTAL_DA_CONTA - (DINHEIRO + CHEQUE);
                        }
                    }
                });
            }
        }

        // =============================================================================
        public async Task ExecuteFinalizarCommand()
        {
            try
            {
                // A card amount needs a card chosen. COD_CARTAO is filled by SelectedCartao and
                // reset to 0 by LIMPARCOMMAND.
                if (CARTAO > 0 && COD_CARTAO == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Selecionar", "Selecionar QUAL CARTÃO", "OK").ConfigureAwait(true);
                    return;
                }

                // Tenders are read straight from _caixa, the same values the properties expose. If
                // they fall short of the total, the method ends without a message; total 100.00
                // with cash 50.00 and card 40.00 stops here.
                if ((_caixa.DINHEIRO + _caixa.CHEQUE + _caixa.CARTAO) >= TOTAL_DA_CONTA)
                {
                    IsBusy = true;
                    LoadingMessage = "Armazenando...";
                    await Task.Delay(App.DelayIsBusy);

                    _caixa.OPERADOR = App.COD_OPERADOR;
                    _caixa.NOME_OPERADOR = App.NOME_OPERADOR;

                    _caixa.SEQUENCIAL = await Pega_Sequencial.Pega_SEQUENCIAL_RELATORIOS(true).ConfigureAwait(true);

                    _caixa.DATA_MOVIMENTO = DateTime.Now;
                    _caixa.DATA_ENTRADA = DateTime.Now;
                    _caixa.DATA_HORA_VALIDADO = DateTime.Now;

                    _caixa.TIPO_OPERACAO = 35;  // ENTRADA PAGAMENTO CONVENIO

                    _caixa.Id = null;

                    // The steps run in this order: the cash movement is inserted first, then the
                    // payment record and the occurrence are written, and only after those are the
                    // stored debts deleted. An exception at any step jumps to the catch with the
                    // earlier writes already made.
                    await _caixaRepository.InsertCaixa(_caixa).ConfigureAwait(true);


                    IConvenioRepository cr = new ConvenioRepository();
                    TAB_CONVENIO_PAGO _tcp = new TAB_CONVENIO_PAGO();
                    _tcp.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                    _tcp.NUMERO_LOJA = App.LOJA_SELECIONADA;
                    _tcp.NOME = SelectedConvenioItem.NOME;
                    _tcp.CPF_CNPJ_CONVENIO = SelectedConvenioItem.CPF_CNPJ;
                    _tcp.OPERADOR = App.COD_OPERADOR;
                    _tcp.NOME_OPERADOR = App.NOME_OPERADOR;
                    _tcp.DATA_PAGAMENTO = DateTime.Now;
                    // The amount tendered less the change: total 80.00 paid with cash 100.00
                    // stores 80.00, as the occurrence and the invoice (TOTAL_DA_CONTA).
                    _tcp.VALOR_PAGO = _caixa.DINHEIRO + _caixa.CHEQUE + _caixa.CARTAO - _caixa.TROCO;

                    _tcp = await cr.InsertConvenioPago(_tcp).ConfigureAwait(true);

                    await GravaOcorrencia.Grava_Ocorrencia(30, TOTAL_DA_CONTA).ConfigureAwait(true); // 30 - PAGAMENTO DE DÉBITO CONVÊNIO

                    LoadingMessage = "Apagando Débitos...";
                    await Task.Delay(80).ConfigureAwait(true);

                    // Deletes the stored debts for the entry's CPF_CNPJ. DEBITOS_CONVENIO in
                    // memory is left as it was, which is why the receipt below can still list the
                    // debts just paid.
                    await _convenioRepository.DeleteAllConvenioDebito(_selectedConvenioItem.CPF_CNPJ).ConfigureAwait(true);

                    // Busy state is cleared before the print and note prompts, so the dialogs
                    // appear without the loading state behind them.
                    IsBusy = false;
                    LoadingMessage = string.Empty;

                    if (App.USA_IMPRESSORA)
                    {
                        if (await Application.Current.MainPage.DisplayAlert("Recibo", "Deseja imprimir o Recibo ?", "Sim", "Não").ConfigureAwait(true))
                        {
                            IsBusy = true;
                            LoadingMessage = "Imprimindo...";
                            await Task.Delay(App.DelayIsBusy);

                            ImprimeRecibo cupom = new ImprimeRecibo();
                            bool cc = await cupom.Imprime_Recibo_Caixa("Convenio", _caixa, SelectedConvenioItem, DEBITOS_CONVENIO, null).ConfigureAwait(true);
                            IsBusy = false;
                            LoadingMessage = string.Empty;

                            if (!cc)
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro !", "Verificar se Impressora foi Programada (Programação -> Configurar Impressora) !!!!", "OK").ConfigureAwait(true);
                            }
                        }
                    }

                    bool EMITENOTA = false;

                    bool _resposta = false;

                    // Issuing a note is offered when either flag is 1. GERA_RPS is checked first,
                    // so with both flags at 1 only the RPS prompt is shown.
                    if (App.PARAMETROS.GERA_RPS == 1 || App.PARAMETROS.GERA_NFSE == 1)
                    {
                        if (App.PARAMETROS.GERA_RPS == 1)
                        {
                            _resposta = await Application.Current.MainPage.DisplayAlert("Emite RPS", "Deseja emitir RPS ?", "Sim", "Não").ConfigureAwait(true);
                        }
                        else
                        {
                            _resposta = await Application.Current.MainPage.DisplayAlert("Emite Nota", "Deseja emitir a Nota de Serviço ?", "Sim", "Não").ConfigureAwait(true);
                        }

                        if (_resposta)
                        {
                            EMITENOTA = true;
                        }
                    }

                    if (EMITENOTA)
                    {
                        IsBusy = true;
                        LoadingMessage = "Emitindo NFSe/RPS";
                        await Task.Delay(App.DelayIsBusy);

                        Emite_RPS_NFSE _emite = new Emite_RPS_NFSE();
                        // The note amount is TOTAL_DA_CONTA, the amount owed, not the sum
                        // tendered, so change never inflates it.
                        await _emite.Emite_Nota(SelectedConvenioItem.CPF_CNPJ, SelectedConvenioItem.NOME, TOTAL_DA_CONTA, 0, 0).ConfigureAwait(true);
                    }

                    IsBusy = false;
                    LoadingMessage = string.Empty;

                    await Task.Delay(30).ConfigureAwait(true);

                    // Navigation home happens only on this success path. After an error, or when
                    // the tenders fall short, the user stays on the screen.
                    BackToHome.VoltarNome(_navigation);
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "FinalizarRecConvenio", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;

                await Task.Delay(80).ConfigureAwait(true);
            }
        }

        // ===================     DINHEIRO       ==============================================
        public decimal DINHEIRO
        {
            // Cash, cheque and card amounts live in _caixa rather than in fields of this class, so
            // whatever the view binds is exactly what InsertCaixa stores.
            get
            {
                return _caixa.DINHEIRO;
            }
            set
            {
                _caixa.DINHEIRO = value;
                NotifyPropertyChanged("DINHEIRO");
            }
        }
        // =====================      CHEQUE    ==============================================
        public decimal CHEQUE
        {
            get
            {
                return _caixa.CHEQUE;
            }
            set
            {
                _caixa.CHEQUE = value;
                NotifyPropertyChanged("CHEQUE");
            }
        }
        // =====================      TEM CARTAO   ==============================================
        private bool _tem_cartao { get; set; }
        /// <summary>
        /// Set true once the card list loads with at least one card; nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool TEM_CARTAO
        {
            get
            {
                return _tem_cartao;
            }
            set
            {
                _tem_cartao = value;
                NotifyPropertyChanged("TEM_CARTAO");
            }
        }
        // ======================    CARTÃO    ================================================
        public decimal CARTAO
        {
            get
            {
                return _caixa.CARTAO;
            }
            set
            {
                _caixa.CARTAO = value;
                NotifyPropertyChanged("CARTAO");
            }
        }
        // =====================      COD_CARTAO    ==============================================
        public int COD_CARTAO
        {
            // SelectedCartao writes COD_CARTAO and NOME_CARTAO straight into _caixa, bypassing
            // these setters, so those changes raise no COD_CARTAO or NOME_CARTAO notification.
            get
            {
                return _caixa.COD_CARTAO;
            }
            set
            {
                _caixa.COD_CARTAO = value;
                NotifyPropertyChanged("COD_CARTAO");
            }
        }
        // =====================      NOME do Cartao    ==============================================
        public string NOME_CARTAO
        {
            get
            {
                return _caixa.NOME_CARTAO;
            }
            set
            {
                _caixa.NOME_CARTAO = value;
                NotifyPropertyChanged("NOME_CARTAO");
            }
        }

        // ====================    TROCO    ================================================

        public decimal TROCO
        {
            // TROCO is set only by REPETE_DINHEIRO here, and on finish it is subtracted from the
            // tenders to give VALOR_PAGO.
            get
            {
                return _caixa.TROCO;
            }
            set
            {
                _caixa.TROCO = value;
                NotifyPropertyChanged("TROCO");
            }
        }
        //   *****************************************************************************
        public List<TAB_CARTOES> CartaoList
        {
            get
            {
                return _cartaoList;
            }
            set
            {
                _cartaoList = value;
                NotifyPropertyChanged("CartaoList");
            }
        }

        public TAB_CARTOES SelectedCartao
        {
            get
            {
                return _selectedCartao;
            }
            set
            {
                // A null value is ignored, so a picker clearing its selection keeps the last card
                // and its code in _caixa.
                if (value != null)
                {
                    _selectedCartao = value;
                    _caixa.COD_CARTAO = _selectedCartao.COD_CARTAO;
                    _caixa.NOME_CARTAO = _selectedCartao.NOME_CARTAO;

                    NotifyPropertyChanged("SelectedCartao");
                }
            }
        }

        private bool _temConvenioSelecionado { get; set; }
        public bool CONVENIO_SELECIONADO
        {
            // True after an entry with debts is loaded; false when the entry has no debts or after
            // LIMPARCOMMAND.
            get
            {
                return _temConvenioSelecionado;
            }
            set
            {
                _temConvenioSelecionado = value;
                NotifyPropertyChanged("CONVENIO_SELECIONADO");
            }
        }
        /// <summary>
        /// This is the amount still owed. It is rebuilt from the debts when a partner is selected.
        /// </summary>
        public decimal TOTAL_DA_CONTA
        {
            get 
            {
                // Backed by _caixa.A_RECEBER, so the amount owed travels with the cash record into
                // InsertCaixa.
                return _caixa.A_RECEBER;
            }
            set
            {
                _caixa.A_RECEBER = value;
                NotifyPropertyChanged("TOTAL_DA_CONTA");
            }
        }
        //   ******************************************************************************************
        public List<TAB_CONVENIO> ConvenioList
        {
            get
            {
                return _convenioList;
            }
            set
            {
                _convenioList = value;
                NotifyPropertyChanged("ConvenioList");
            }
        }

        public async Task PegaDebitosDoConvenioAsync(TAB_CONVENIO SelectedConvenioItem)
        {
            try
            {
                // Cleared first so that, if the repository call throws, printing finds null and
                // offers nothing rather than the previous entry's debts.
                DEBITOS_CONVENIO = null;
                LoadingMessage = "Carregando...";
                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);

                List<TAB_CONVENIO_DEBITOS> _t = await _convenioRepository.GetAllConvenioDebitoCPFCNPJ(SelectedConvenioItem.CPF_CNPJ).ConfigureAwait(true);

                DEBITOS_CONVENIO = _t;

                if (DEBITOS_CONVENIO.Count > 0)
                {
                    TEM_DEBITO = true;
                    // The total is rebuilt from zero on each load. For example, debts of 40.00 and
                    // 25.50 give 65.50. When there are no debts, the total and TEM_DEBITO are
                    // cleared.
                    TOTAL_DA_CONTA = 0;

                    foreach (TAB_CONVENIO_DEBITOS tcd in DEBITOS_CONVENIO)
                    {
                        TOTAL_DA_CONTA = TOTAL_DA_CONTA + tcd.VALOR_DEBITO;
                    }

                    CONVENIO_SELECIONADO = true;
                }
                else
                {
                    TOTAL_DA_CONTA = 0;
                    TEM_DEBITO = false;
                    CONVENIO_SELECIONADO = false;
                    await Application.Current.MainPage.DisplayAlert("Sem Débitos", "Não existem débitos para este Convênio", "OK").ConfigureAwait(true);
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "PegaDebitos", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }

        }

        private bool _tem_debito { get; set; }

        public bool TEM_DEBITO
        {
            get
            {
                return _tem_debito;
            }
            set
            {
                _tem_debito = value;
                NotifyPropertyChanged("TEM_DEBITO");
            }
        }
        public TAB_CONVENIO SelectedConvenioItem
        {
            get { return _selectedConvenioItem; }
            set
            {
                // A null value is ignored, as in SelectedCartao, so clearing the list selection
                // keeps the current entry and its debts.
                if (value != null)
                {
                    _selectedConvenioItem = value;

                    NotifyPropertyChanged("SelectedConvenioItem");
                    // The debt load is started without being awaited. The setter returns at once,
                    // and TOTAL_DA_CONTA, TEM_DEBITO and CONVENIO_SELECIONADO change later when
                    // the load completes; errors are handled inside PegaDebitosDoConvenioAsync.
                    PegaDebitosDoConvenioAsync(_selectedConvenioItem);
                }
            }
        }
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                // Each change of the text refilters from CONVENIO_TEMP before SearchText itself is
                // announced.
                SearchUserText(_searchText);

                NotifyPropertyChanged("SearchText");
            }
        }

        public void SearchUserText(string text)
        {
            // Before the first load, CONVENIO_TEMP is null and a search does nothing.
            if (CONVENIO_TEMP == null)
            {
                return;
            }
            // Matching is case-insensitive on NOME and trims only the search text: "  loj "
            // becomes "loj" and matches a NOME such as "LOJA CENTRO".
            var searchPhrase = text.ToLower().Trim();
            if (searchPhrase.Length > 0)
            {
                ConvenioList = CONVENIO_TEMP.Where(x => x.NOME.ToLower().Contains(searchPhrase)).ToList();
            }
            else
            {
                // Blank or whitespace-only text restores the full list.
                ConvenioList = CONVENIO_TEMP;
            }
        }

        /// <summary>
        /// Property to get or set the message to display in loading screen.
        /// </summary>
        public string LoadingMessage
        {
            get { return loadingMessage; }
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged("LoadingMessage");
            }
        }
        public bool IsBusy
        {
            get { return isbusy; }
            set
            {
                isbusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }
        // =========================================================================================
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills the name only when a caller omits it; every setter in this class
        /// passes its name explicitly.
        /// </summary>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]  string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
