/*
 * Drives a reports screen: for a numeric program code it may ask for a password, posts the shared
 * REL request as JSON to a cloud endpoint, keeps the returned rows in list properties and has the
 * report repository build the displayed report, or it runs maintenance actions such as day
 * closing, debit and movement wipes, RPS release and XML e-mailing. GeraRelatorio is the entry
 * point, reached through GerarRelatorioCommand or by setting SelectedItem; it picks the endpoint
 * by code, fills REL and stores results that Imprime later prints for the same code. Printing code
 * 90 continues into NaoImprimeZera, which posts the closing, advances the RZ sequence and may
 * reset the entry sequence. The one REL instance and the static HttpClient serve every request, so
 * any REL field a case does not assign keeps the value from an earlier request. The outer finally
 * of each async method clears IsBusy and LoadingMessage however the method ends.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;         // ICommand
using Xamarin.Forms;
using Newtonsoft.Json;
using aldeVio.Models;
using aldeVio.Helpers;
using aldeVio.Services.Relatorios;
using aldeVio.PedeSenha;
using aldeVio.Services.Convenios;
using aldeVio.Services.Entrada;
using aldeVio.Utils;
using aldeVio.Services.Extras;

namespace aldeVio.ViewModels.Relatorios
{
    /// <summary>
    /// One instance serves one screen: the navigation and the program code given to the constructor
    /// are captured by the commands, so every command on this instance works on that same code.
    /// </summary>
    internal class RelatoriosViewModel : BaseRelatorioViewModel
    {
        #region Criação Objeto
        /// <summary>
        /// Static, so every RelatoriosViewModel instance shares one HttpClient and its connections;
        /// each request in this class goes through PostAsync on it.
        /// </summary>
        static readonly HttpClient client = new HttpClient();
        /// <summary>
        /// Request object created once in the constructor and mutated before each post. Cases set
        /// only the fields they need, so other fields carry over from the previous request on this
        /// instance (for example CPF_CNPJ and PLACA stay empty after cases 47 or 52).
        /// </summary>
        PEDE_REL_CAIXA REL;
        #endregion

        /// <summary>
        /// Holds the value returned by Pega_SEQUENCIAL_RZ after a successful closing in
        /// NaoImprimeZera; it keeps its default of 0 until that happens.
        /// </summary>
        public int SEQ_RZ;
        #region Commands  
        /// <summary>
        /// Prints the report last generated for the constructor's COD_PROG; it depends on the lists
        /// that GeraRelatorio filled beforehand.
        /// </summary>
        public Command ImprimirCommand { get; }
        /// <summary>
        /// Closes the day without printing; passes true so NaoImprimeZera asks for confirmation
        /// first.
        /// </summary>
        public Command SemImprimirCommand { get; }
        public Command BACKTOHOME { get; private set; }
        /// <summary>
        /// Re-runs GeraRelatorio for the constructor's code, for example after the user changes
        /// DATA_INICIAL or DATA_FINAL.
        /// </summary>
        public Command GerarRelatorioCommand { get; }
        #endregion
        /// <summary>
        /// Backing fields of DATA_INICIAL and DATA_FINAL; the constructor sets both through the
        /// properties.
        /// </summary>
        DateTime _di, _df;
        /// <summary>
        /// Last non-null item chosen in the list; its CODIGO drives GeraRelatorio when it is set.
        /// </summary>
        Page_Relatorio.CodRelatorios _selectedItem;

        /// <summary>
        /// Raises a change notification on every set, even when the date is unchanged. Period codes
        /// (21 to 28) reject a start later than this end; the same value pair is copied into REL
        /// for most requests.
        /// </summary>
        public DateTime DATA_INICIAL { get { return _di; } set { _di = value; NotifyPropertyChanged("DATA_INICIAL"); } }
        public DateTime DATA_FINAL { get { return _df; } set { _df = value; NotifyPropertyChanged("DATA_FINAL"); } }

        #region Construtor
        /// <summary>
        /// Starts with every list hidden and a generic title; nothing is fetched here, so a report
        /// appears only after GeraRelatorio runs through the command or SelectedItem. The two dates
        /// seed the period used by the period reports and the maintenance requests.
        /// </summary>
        public RelatoriosViewModel(INavigation navigation, int COD_PROG, DateTime DINICIO, DateTime DFINAL)
        {
            DATA_INICIAL = DINICIO;
            DATA_FINAL = DFINAL;
            IsBusy = false;
            LoadingMessage = "";

            _navigation = navigation;
            
            // The lambda captures COD_PROG, so the command always prints for the code the screen
            // was opened with. ConfigureAwait(true) keeps the continuation on the captured
            // context, which the later UI calls rely on.
            ImprimirCommand = new Command(async () => await Imprime(COD_PROG).ConfigureAwait(true));
            // true makes NaoImprimeZera show the "SEM IMPRIMIR" confirmation; Imprime calls the
            // same method with false for code 90 after printing.
            SemImprimirCommand = new Command(async () => await NaoImprimeZera(true).ConfigureAwait(true));
            GerarRelatorioCommand = new Command(async () => await GeraRelatorio(COD_PROG).ConfigureAwait(true));
            // Synchronous command; VoltarInicio decides whether navigation happens.
            BACKTOHOME = new Command(() => VoltarInicio());

            // The repository turns the fetched rows into the RELATORIO shown on screen (Monta_*
            // calls in GeraRelatorio).
            _relatorioRepository = new RelatorioRepository();

            // Fresh request object with default field values; every later post serializes this
            // same instance.
            REL = new PEDE_REL_CAIXA();

            // Placeholder title; each GeraRelatorio case replaces it, for example with "Fechamento
            // do Dia" for code 90.
            TITULO_TELA = "Relatórios";

            // All nine lists and the extra panel start hidden; a GeraRelatorio case sets exactly
            // one of these flags to true. Flags are never reset to false after that in this class,
            // so generating a second report type on the same instance leaves both visible.
            VISIVEL_LST_MOV_CAIXA_DIA = false;
            VISIVEL_LST_FAT_OPERADOR_DIA = false;
            VISIVEL_LST_SERVICOS_VENDIDOS_DIA = false;
            VISIVEL_LST_CAIXA_FAT_RPS_DIA = false;
            VISIVEL_LST_FAT_CARTAO_DIA = false;
            VISIVEL_LST_FAT_CONVENIO_DIA = false;
            VISIVEL_LST_OCORRENCIAS_DIA = false;
            VISIVEL_LST_PAGAMENTOS_CONVENIO = false;
            VISIVEL_LST_DEBITOS_DOS_CONVENIOS = false;

            VISIVEL_OUTROS_RELATORIOS_NAODEVEXPRESS = false;
        }

        #endregion Construtor

        /// <summary>
        /// Ignores the back-to-home request while IsBusy is true, so the page cannot be left in the
        /// middle of a print or request that still expects it.
        /// </summary>
        void VoltarInicio()
        {
            if (!IsBusy)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }

        /// <summary>
        /// Selecting a row in the report list regenerates the report for that row's CODIGO.
        /// </summary>
        public Page_Relatorio.CodRelatorios SelectedItem
        {
            get => this._selectedItem;
            set
            {
                // A null value, as a list raises when its selection is cleared, is ignored and
                // keeps the previous item.
                if (value != null)
                {
                    this._selectedItem = value;
                    NotifyPropertyChanged("SelectedItem");
                    // GeraRelatorio's task is not awaited here, so the setter returns once the
                    // method reaches its first await and the report keeps loading in the
                    // background; its own try/catch handles its errors.
                    GeraRelatorio(this._selectedItem.CODIGO);
                }
            }
        }

        #region ImprimeRecibo
        /// <summary>
        /// Sends the already fetched data of COD_PROG to the printer through ImprimeRecibo. Codes
        /// map in pairs of day and period (1/21, 3/23, 2/22, 5/25, 6/26, 7/27, 8/28) plus 90, 47
        /// and 52. After printing it pops the page, or for code 90 hands over to NaoImprimeZera to
        /// post the day closing.
        /// </summary>
        async Task Imprime(int COD_PROG)
        {
            // When App.USA_IMPRESSORA is false the method stops before touching IsBusy; the
            // finally still runs and clears the busy state.
            if (!App.USA_IMPRESSORA)
            {
                await Application.Current.MainPage.DisplayAlert("Relatório", "Impressora não programada" , "OK").ConfigureAwait(true);
                return;
            }

                try
            {
                // Caixa prints (1, 21, 90) need ListaCaixa from a prior GeraRelatorio; if it is
                // null the user is told to generate first and nothing is printed. For other codes
                // this block does nothing.
                if (REL == null || ListaCaixa == null)
                {
                    if (COD_PROG == 1 || COD_PROG == 21 || COD_PROG == 90)
                    {
                        await Application.Current.MainPage.DisplayAlert("Relatório", "Relatório ainda não Gerado, favor gerar", "OK").ConfigureAwait(true);
                        return;
                    }
                }

                // Same guard for the operator prints (3 and 23) against ListaOperador. The other
                // codes have no such check and pass whatever their list holds to the printer.
                if (REL == null || ListaOperador == null)
                {
                    if (COD_PROG == 3 || COD_PROG == 23)
                    {
                        await Application.Current.MainPage.DisplayAlert("Relatório", "Relatório ainda não Gerado, favor gerar", "OK").ConfigureAwait(true);
                        return;
                    }
                }

                if (true)
                {
                    // From here the page shows "Imprimindo" until the finally clears it.
                    IsBusy = true;
                    LoadingMessage = "Imprimindo";
                    // Waits App.DelayIsBusy milliseconds after raising IsBusy before building the
                    // printer object.
                    await Task.Delay(App.DelayIsBusy);

                    ImprimeRecibo PRT = new ImprimeRecibo();

                    // Each pair shares one print routine; a false result from the routine only
                    // shows an alert, and the method still continues to the code 90 hand-over or
                    // to PopAsync below.
                    switch (COD_PROG)
                    {
                        case 1:
                        case 21:
                        case 90:
                            // The caixa print also receives ListaRPS, which in this class is
                            // filled only by codes 5 and 25 of GeraRelatorio; otherwise it holds
                            // whatever it held before.
                            if (!await PRT.Imprime_Relatorio_Caixa(REL, ListaCaixa, ListaRPS).ConfigureAwait(true))
                            {
                                await Application.Current.MainPage.DisplayAlert("Relatório", "Verificar se impressora está programada", "OK").ConfigureAwait(true);
                            }
                            break;
                        case 3:
                        case 23:
                            if (!await PRT.Imprime_Relatorio_Operador(REL, ListaOperador).ConfigureAwait(true))
                            {
                                await Application.Current.MainPage.DisplayAlert("Relatório", "Verificar se impressora está programada", "OK").ConfigureAwait(true);
                            }
                            break;
                        case 2:
                        case 22:
                            if (!await PRT.Imprime_Servico_Vendido(REL, ListaServicoVendido).ConfigureAwait(true))
                            {
                                await Application.Current.MainPage.DisplayAlert("Relatório", "Verificar se impressora está programada", "OK").ConfigureAwait(true);
                            }
                            break;
                        case 5:
                        case 25:
                            if (!await PRT.Imprime_Relacao_RPS(REL, ListaRPS).ConfigureAwait(true))
                            {
                                await Application.Current.MainPage.DisplayAlert("Relatório", "Verificar se impressora está programada", "OK").ConfigureAwait(true);
                            }
                            break;
                        case 6:
                        case 26:
                            // Cards (6/26) and covenants (7/27) both read ListaFatCrtConv, so the
                            // print uses whichever of those two reports GeraRelatorio stored last.
                            if (!await PRT.Imprime_Faturamento_Cartao(REL, ListaFatCrtConv).ConfigureAwait(true))
                            {
                                await Application.Current.MainPage.DisplayAlert("Relatório", "Verificar se impressora está programada", "OK").ConfigureAwait(true);
                            }
                            break;
                        case 7:
                        case 27:
                            if (!await PRT.Imprime_Faturamento_Convenio(REL, ListaFatCrtConv).ConfigureAwait(true))
                            {
                                await Application.Current.MainPage.DisplayAlert("Relatório", "Verificar se impressora está programada", "OK").ConfigureAwait(true);
                            }
                            break;
                        case 8:
                        case 28:
                            // Occurrence prints need the current sequence table too; it is read
                            // fresh at print time rather than reusing the one fetched during
                            // GeraRelatorio.
                            TAB_SEQUENCIAL x = await Pega_Sequencial.Pega_TODOS_SEQUENCIAIS().ConfigureAwait(true);
                            if (!await PRT.Imprime_Ocorrencias(REL, x, ListaOcorrencias).ConfigureAwait(true))
                            {
                                await Application.Current.MainPage.DisplayAlert("Relatório", "Verificar se impressora está programada", "OK").ConfigureAwait(true);
                            }
                            break;
                        case 47:
                            if (!await PRT.Imprime_PagamentosConvenios(REL, ListaConvenioPago).ConfigureAwait(true))
                            {
                                await Application.Current.MainPage.DisplayAlert("Relatório", "Verificar se impressora está programada", "OK").ConfigureAwait(true);
                            }
                            break;
                        case 52:
                            // Debit list printing takes no REL, only the rows from case 52.
                            if (!await PRT.Imprime_ListaConvenioDebito(ListaConvenioDebito).ConfigureAwait(true))
                            {
                                await Application.Current.MainPage.DisplayAlert("Relatório", "Verificar se impressora está programada", "OK").ConfigureAwait(true);
                            }
                            break;
                        // Codes without a print routine (for example 60, 70 or 96 to 99) leave
                        // without printing and without popping the page; the finally resets the
                        // busy state.
                        default:
                            return;
                    }
                    
                    
                    // For code 90 the closing is posted right after printing, with false so no
                    // confirmation is asked; this also runs when the print routine returned false.
                    if (COD_PROG == 90)
                    {
                        // NaoImprimeZera pops the page itself on success, so Imprime returns here
                        // instead of reaching its own PopAsync.
                        await NaoImprimeZera(false).ConfigureAwait(true);
                        return;
                    }

                    IsBusy = false;
                    LoadingMessage = "";

                    await Task.Delay(30).ConfigureAwait(true);
                    // Leaves the report page after a print; the 30 ms wait before it lets the
                    // cleared busy state reach the page first.
                    await _navigation.PopAsync().ConfigureAwait(true);
                }
            }

            catch
            {
                // Any exception from the checks, printing or navigation ends here with a generic
                // alert naming the method; the page is not popped.
                await Application.Current.MainPage.DisplayAlert("Erro !!!", "ImprimeRelatorio" , "OK").ConfigureAwait(true);
            }
            finally
            {
                // Runs on every exit, including the early returns above and the code 90 hand-over,
                // so the busy overlay never stays up after Imprime.
                IsBusy = false;
                LoadingMessage = string.Empty;
                await Task.Delay(30).ConfigureAwait(true);
            }
        }
        #endregion ImprimeRecibo

        #region NãoImprimeZera
        /// <summary>
        /// Posts the day closing to the cloud: fills REL with caixa code 1, day mode, the closing
        /// flag and today's day, stores that day in App.EXTRAS, then after a successful post
        /// advances the RZ sequence, optionally resets the entry sequence and pops the page.
        /// PERGUNTA chooses whether the user must confirm first.
        /// </summary>
        async Task NaoImprimeZera(bool PERGUNTA)
        {
            try
            {
                bool CONTINUAR = true;
                // With PERGUNTA false (the path from Imprime for code 90) CONTINUAR stays true and
                // no dialog is shown. Choosing "Cancelar" leaves CONTINUAR false and the method
                // does nothing else.
                if (PERGUNTA)
                {
                    CONTINUAR = await Application.Current.MainPage.DisplayAlert("Relatório", "Executar Fechamento SEM IMPRIMIR ?", "Sim", "Cancelar").ConfigureAwait(true);
                }
                if (CONTINUAR)
                {
                    // REL is overwritten for the closing regardless of which report produced it,
                    // so the later printouts of this instance see these values.
                    REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                    REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                    // COD_PROG is forced to 1 and DIA_PER to 0 even when the closing follows a
                    // code 90 print.
                    REL.COD_PROG = 1;
                    REL.DIA_PER = 0;
                    // EXECUTAR_FECHAMENTO is set by GeraRelatorio (true only for code 90), so
                    // reaching here through SemImprimirCommand on another code's screen sends 0.
                    if (EXECUTAR_FECHAMENTO)
                    {
                        REL.EXECUTAR_FECHAMENTO = 1;
                    }
                    else
                    {
                        REL.EXECUTAR_FECHAMENTO = 0;
                    }
                    REL.DATA_INICIO = DATA_INICIAL;
                    REL.DATA_FINAL = DATA_FINAL;
                    // Day of month of the device clock, e.g. 15 when run on the 15th; it is not
                    // derived from DATA_INICIAL or DATA_FINAL.
                    REL.DIA_FECHAMENTO = DateTime.Now.Day;
                    // VAI ATUALIZAR O DIA DE MOVIMENTO PARA ENVIAR PARA O SERVIDOR
                    App.EXTRAS.DIA_MOVIMENTO = REL.DIA_FECHAMENTO;

                    DatabaseHelper _db = new DatabaseHelper();
                    // Awaited before the post, so the closing request is sent only after this
                    // check finishes; the same call precedes every cloud request in this class.
                    await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);

                    // Nuvem.Url turns the endpoint text into the address actually posted to; the
                    // same helper wraps every endpoint below.
                    string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/SETA_RZ");
                    var content = new StringContent(JsonConvert.SerializeObject(REL), Encoding.UTF8, "application/json");
                    // Default serializer settings are used here, unlike GeraRelatorio's requests
                    // that set DateTimeZoneHandling.Unspecified, so the dates in this JSON keep
                    // their DateTime kind.
                    HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                    if (response.IsSuccessStatusCode)
                    {
                        // The success body is parsed as a list of TAB_CAIXA; a body that is not
                        // such JSON throws and ends in the catch before the sequence is advanced.
                        List<TAB_CAIXA> rec = JsonConvert.DeserializeObject<List<TAB_CAIXA>>(response.Content.ReadAsStringAsync().Result);
                    }
                    else
                    {
                        // A non-success status stops the closing here: App.EXTRAS.DIA_MOVIMENTO
                        // has already been changed, but the RZ sequence, the entry reset and the
                        // page pop are skipped.
                        var Retorno1 = response.Content.ReadAsStringAsync().ConfigureAwait(true);
                        await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                        return;
                    }
                    // Reached only after the cloud accepted the closing; the returned RZ value is
                    // kept in SEQ_RZ.
                    int y = await Pega_Sequencial.Pega_SEQUENCIAL_RZ(true).ConfigureAwait(true);
                    SEQ_RZ = y;

                    // Entry sequence reset is opt-in through App.PARAMETROS.ZERA_SEQ_ENTRADA equal
                    // to 1; any other value skips this block.
                    if (App.PARAMETROS.ZERA_SEQ_ENTRADA == 1)
                    {
                        List<TAB_ENTRADA> x2 = await new EntradaRepository().GetAllEntrada().ConfigureAwait(true);
                        // The reset runs only on an empty entry table; e.g. with 3 entries the
                        // user sees a warning quoting 3 cars and the sequence is left as is.
                        if (x2.Count == 0)
                        {
                            await Pega_Sequencial.Zera_SEQUENCIAL_ENTRADA().ConfigureAwait(true);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Aviso !!!", "Programado para ZERAR SEQ ENTRADA, mas pátio contém " + x2.Count + " carros.", "OK").ConfigureAwait(true);
                        }

                    }


                    // Closing complete: the page is popped, while the finally clears the busy
                    // state.
                    await _navigation.PopAsync().ConfigureAwait(true);
                }
            }

            catch
            {
                // Exceptions from the dialog, the post, JSON parsing, the sequences or navigation
                // end here; none of the later steps run after the one that failed.
                await Application.Current.MainPage.DisplayAlert("Erro !!!", "NaoImprimeZera" ,  "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
                await Task.Delay(30).ConfigureAwait(true);
            }
        }
        #endregion NaoImprimeZera

        #region PegaSenha
        /// <summary>
        /// Prompts for a password and compares it with App.SENHAS. QUE_SENHA 1 accepts any of the
        /// six supervisor passwords or the master password, 2 accepts only the master password, and
        /// any other value rejects. Returns true only on a match; callers pop the page on false.
        /// </summary>
        async Task<bool> Pega_Senha(int QUE_SENHA)
        {
            bool valido = false;
            try
            {
                string mensagem;
                // Only the prompt text depends on the level; for unknown levels the prompt is
                // shown with an empty message.
                switch (QUE_SENHA)
                {
                    case 1:
                        mensagem = "Digite a Senha de Supervisor";
                        break;
                    case 2:
                        mensagem = "Digite a Senha Mestre";
                        break;
                    default:
                        mensagem = "";
                        break;
                }
                // A new dialog service is created per call; the last argument is the text the
                // dialog uses when no password is typed.
                IInputAlertDialogService _inputAlertDialogService = new InputAlertDialogService();
                string senha = await _inputAlertDialogService.OpenCancellableTextInputAlertDialog
                    ($"{mensagem}", "Digite a Senha..", "OK", "Cancelar", "Ops! É necessário uma SENHA !").ConfigureAwait(true);

                // A null result is taken as no entry: valido stays false and no "invalid" alert is
                // shown, so the caller just closes the page.
                if (senha != null)
                {
                    switch (QUE_SENHA)
                    {
                        case 1:
                            // Plain string comparison, case-sensitive; e.g. typing the master
                            // password at level 1 passes because SENHA_MESTRE is in this list.
                            if (senha == App.SENHAS.SENHA_SUPERVISOR_1 ||
                               senha == App.SENHAS.SENHA_SUPERVISOR_2 ||
                               senha == App.SENHAS.SENHA_SUPERVISOR_3 ||
                               senha == App.SENHAS.SENHA_SUPERVISOR_4 ||
                               senha == App.SENHAS.SENHA_SUPERVISOR_5 ||
                               senha == App.SENHAS.SENHA_SUPERVISOR_6 ||
                               senha == App.SENHAS.SENHA_MESTRE)
                            {
                                valido = true;
                            }
                            break;
                        case 2:
                            // Level 2 ignores the supervisor passwords: a correct supervisor
                            // password here shows "Senha INVÁLIDA".
                            if (senha == App.SENHAS.SENHA_MESTRE)
                            {
                                valido = true;
                            }
                            break;
                        // Unknown levels return false right after the prompt, without the
                        // invalid-password alert.
                        default:
                            return false;
                    }

                    // Wrong password at a known level: alert, then false.
                    if (!valido)
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                        valido = false;
                        return false;
                    }
                }
                else
                {
                    // Cancelled dialog: false without any alert.
                    valido = false;
                }
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !!!", "RelatorioPegaSenha" ,  "OK").ConfigureAwait(true);
            }

            // Also reached after the catch, returning the value held at the time of the exception.
            return valido;
        }
        #endregion PegaSenha

        /// <summary>
        /// Main dispatcher: checks connectivity, derives DIA_PER and EXECUTAR_FECHAMENTO from
        /// COD_PROG, then runs the matching case. Report cases share one shape: show one list, set
        /// the title, optionally ask a password, post REL to their endpoint, store the rows and
        /// build RELATORIO, or pop the page on empty data, password refusal or HTTP failure. Codes
        /// 60, 61, 70 and 96 to 99 run maintenance actions instead; unknown codes fall through the
        /// switch and do nothing.
        /// </summary>
        public async Task GeraRelatorio(int COD_PROG)
        {
            try
            {
                // TEM_INTERNET equal to 0 stops every code, including the local-only ones, with a
                // message and a pop.
                if (TEM_INTERNET == 0)
                {
                    await Application.Current.MainPage.DisplayAlert("Ops !", "Precisa ter Internet, tente mais tarde...", "OK").ConfigureAwait(true);
                    await _navigation.PopAsync().ConfigureAwait(true);
                    return;
                }

                int DIA_PER = 0;
                // Reset on every call so a previous code 90 run does not leave the closing flag
                // set for another report; NaoImprimeZera reads this flag later.
                EXECUTAR_FECHAMENTO = false;
                if (COD_PROG == 90)
                {
                    EXECUTAR_FECHAMENTO = true;
                }
                // Period codes are the day codes plus 20 (1 becomes 21, 3 becomes 23 and so on,
                // with no 24). They send DIA_PER 1; day codes send 0 while still carrying the two
                // dates.
                if (COD_PROG == 21 || COD_PROG == 22 || COD_PROG == 23 || COD_PROG == 25 || COD_PROG == 26 || COD_PROG == 27 || COD_PROG == 28)
                {
                    DIA_PER = 1;
                    // Strict comparison: equal start and end pass. E.g. start on the 10th and end
                    // on the 5th for code 23 shows "Data Inválida" and pops the page before any
                    // password or request.
                    if (DATA_INICIAL > DATA_FINAL)
                    {
                        await Application.Current.MainPage.DisplayAlert("Relatório", "Data Inválida", "Ok").ConfigureAwait(true);
                        await _navigation.PopAsync().ConfigureAwait(true);
                        return;
                    }
                }

                #region Relatorio_Geral
                // Each case guards its own work with an inner try, so a failure there shows
                // "Ocorreu erro na Nuvem." without popping the page; the outer catch sees only
                // what happens outside those blocks.
                switch (COD_PROG)

                {
                    case 1:
                    case 21:
                    case 90:
                        {
                            // Caixa movement for a day (1), a period (21) or the day closing (90),
                            // all using the ListaCaixa endpoint.
                            VISIVEL_LST_MOV_CAIXA_DIA = true;

                            if (COD_PROG == 90)
                            {
                                TITULO_TELA = "Fechamento do Dia";
                            }
                            else if (COD_PROG == 21)
                            {
                                TITULO_TELA = "Movimento do Caixa Período";
                            }
                            else
                            {
                                TITULO_TELA = "Movimento do Caixa Dia";
                            }

                            try
                            {
                                // Code 90 checks SENHA_FECHAMENTO and the others SENHA_RELATORIOS;
                                // 0 means no prompt. E.g. for 90 with SENHA_FECHAMENTO 0, the
                                // else-if below is false as well, so no password is asked even if
                                // SENHA_RELATORIOS is set.
                                if ((COD_PROG == 90) && (App.SENHAS.SENHA_FECHAMENTO != 0)) 
                                {
                                    // The configured value is the level passed to Pega_Senha: 1
                                    // for the supervisor set, 2 for the master password.
                                    bool x = await Pega_Senha(App.SENHAS.SENHA_FECHAMENTO).ConfigureAwait(true);
                                    if (x == false)
                                    {
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                }
                                else if ((COD_PROG != 90) && (App.SENHAS.SENHA_RELATORIOS != 0))
                                {
                                    bool x = await Pega_Senha(App.SENHAS.SENHA_RELATORIOS).ConfigureAwait(true);
                                    if (x == false)
                                    {
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                }

                                // Busy overlay goes up only after the password step, so the prompt
                                // is never covered by it.
                                IsBusy = true;
                                LoadingMessage = "Aguarde...";
                                await Task.Delay(App.DelayIsBusy);
                                DatabaseHelper _db = new DatabaseHelper();
                                // Awaited before REL is filled and posted.
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/ListaCaixa");
                                // All request fields used by this endpoint are set here, so
                                // nothing from an earlier case leaks into them; CPF_CNPJ and PLACA
                                // are not touched.
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                REL.COD_PROG = COD_PROG;
                                // 0 for codes 1 and 90, 1 for code 21, as derived before the
                                // switch.
                                REL.DIA_PER = DIA_PER;
                                if (EXECUTAR_FECHAMENTO)
                                {
                                    REL.EXECUTAR_FECHAMENTO = 1;
                                }
                                else
                                {
                                    REL.EXECUTAR_FECHAMENTO = 0;
                                }
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;

                                // DateTimeZoneHandling.Unspecified makes Json.NET write the dates
                                // without an offset or "Z", as plain wall-clock values.
                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    // Result waits for the body read started above. A JSON null
                                    // body leaves ListaCaixa null, so the Count test throws and
                                    // the inner catch shows the cloud error instead of the no-data
                                    // message.
                                    ListaCaixa = JsonConvert.DeserializeObject<List<TAB_CAIXA>>(retorno.Result);
                                    // No rows: overlay cleared, message shown and the page popped;
                                    // the period code adds a reminder to pick both dates.
                                    if (ListaCaixa.Count == 0)
                                    {
                                        IsBusy = false;
                                        LoadingMessage = "";
                                        if (COD_PROG == 21)
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar, não esquecer de selecionar Data Inicial e Final", "Ok").ConfigureAwait(true);
                                        }
                                        else
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar", "Ok").ConfigureAwait(true);
                                        }
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                    // Reached only with rows: the stored extras row gets today's
                                    // day of month (e.g. 15 on the 15th) as DIA_MOVIMENTO,
                                    // matching App.EXTRAS, before the report is built.
                                    IExtrasRepository _extraRepository = new ExtrasRepository();
                                    TAB_EXTRAS Extra_atual = await _extraRepository.GetAllExtra().ConfigureAwait(true);

                                    Extra_atual.DIA_MOVIMENTO = DateTime.Now.Day;
                                    App.EXTRAS.DIA_MOVIMENTO = DateTime.Now.Day;

                                    // ATUALIZA A TABELA COM O DIA ATUAL
                                    await _extraRepository.UpdateExtra(Extra_atual).ConfigureAwait(true);
                                    // ListaRPS is passed as it stands; in this class only codes 5
                                    // and 25 fill it, so it may be empty or from an earlier
                                    // report.
                                    RELATORIO = await _relatorioRepository.Monta_Movimento_do_Caixa(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIAL, DATA_FINAL, ListaCaixa, ListaRPS).ConfigureAwait(true);
                                }
                                else
                                {
                                    // Non-success status: overlay cleared, cloud error alert, page
                                    // popped, and ListaCaixa keeps its previous value.
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }
                            }
                            catch
                            {
                                // Covers the password step, the request, parsing and the
                                // repository call; the page stays open.
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }
                            break;
                        }
                    case 3:
                    case 23:
                        {
                            // Operator billing for a day (3) or a period (23); the fetched rows go
                            // to ListaOperador, which Imprime checks before printing.
                            VISIVEL_LST_FAT_OPERADOR_DIA = true;

                            if (COD_PROG == 3)
                            {
                                TITULO_TELA = "Faturamento Operador Dia";
                            }
                            else
                            {
                                TITULO_TELA = "Faturamento Operador Período";
                            }

                            try
                            {
                                //****** Verifica se pede a senha ******
                                if ((App.SENHAS.SENHA_RELATORIOS != 0))
                                {
                                    // Only SENHA_RELATORIOS applies to this report; 0 skips the
                                    // prompt.
                                    bool x1 = await Pega_Senha(App.SENHAS.SENHA_RELATORIOS).ConfigureAwait(true);
                                    if (x1 == false)
                                    {
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                }

                                IsBusy = true;
                                LoadingMessage = "Aguarde...";
                                await Task.Delay(App.DelayIsBusy);
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                // Same request shape as the caixa case; EXECUTAR_FECHAMENTO is
                                // false here because only code 90 sets it.
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/ListaOperadorv2");
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                REL.COD_PROG = COD_PROG;
                                REL.DIA_PER = DIA_PER;
                                if (EXECUTAR_FECHAMENTO)
                                {
                                    REL.EXECUTAR_FECHAMENTO = 1;
                                }
                                else
                                {
                                    REL.EXECUTAR_FECHAMENTO = 0;
                                }
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    // Rows are read as REL_OPERADOR records; a JSON null body
                                    // makes the Count test throw into the inner catch.
                                    ListaOperador = JsonConvert.DeserializeObject<List<ModelsRelatorios.REL_OPERADOR>>(retorno.Result);
                                    if (ListaOperador.Count == 0)
                                    {
                                        IsBusy = false;
                                        LoadingMessage = "";
                                        if (COD_PROG == 23)
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar, não esquecer de selecionar Data Inicial e Final", "Ok").ConfigureAwait(true);
                                        }
                                        else
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar", "Ok").ConfigureAwait(true);
                                        }
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                    // The repository receives the same day/period mode and dates
                                    // that were sent to the cloud.
                                    RELATORIO = await _relatorioRepository.Monta_Movimento_do_Operador(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIAL, DATA_FINAL, ListaOperador).ConfigureAwait(true);
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }
                            break;
                        }
                    case 2:
                    case 22:
                        {
                            // Services sold for a day (2) or a period (22); the rows in
                            // ListaServicoVendido are also what Imprime prints for these codes.
                            VISIVEL_LST_SERVICOS_VENDIDOS_DIA = true;

                            if (COD_PROG == 2)
                            {
                                TITULO_TELA = "Serviços Vendidos Dia";
                            }
                            else
                            {
                                TITULO_TELA = "Serviços Vendidos Período";
                            }

                            try
                            {
                                //****** Verifica se pede a senha ******
                                if ((App.SENHAS.SENHA_RELATORIOS != 0))
                                {
                                    bool x1 = await Pega_Senha(App.SENHAS.SENHA_RELATORIOS).ConfigureAwait(true);
                                    if (x1 == false)
                                    {
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                }

                                IsBusy = true;
                                LoadingMessage = "Aguarde...";
                                await Task.Delay(App.DelayIsBusy);
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                // The request body is filled the same way as in the report cases
                                // above, only the endpoint differs.
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/ListaServico_Vendido");
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                REL.COD_PROG = COD_PROG;
                                REL.DIA_PER = DIA_PER;
                                if (EXECUTAR_FECHAMENTO)
                                {
                                    REL.EXECUTAR_FECHAMENTO = 1;
                                }
                                else
                                {
                                    REL.EXECUTAR_FECHAMENTO = 0;
                                }
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    // Deserialized as TAB_SERVICOS_VENDIDOS; empty results pop the
                                    // page like the other reports.
                                    ListaServicoVendido = JsonConvert.DeserializeObject<List<TAB_SERVICOS_VENDIDOS>>(retorno.Result);
                                    if (ListaServicoVendido.Count == 0)
                                    {
                                        IsBusy = false;
                                        LoadingMessage = "";
                                        if (COD_PROG == 22)
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar, não esquecer de selecionar Data Inicial e Final", "Ok").ConfigureAwait(true);
                                        }
                                        else
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar", "Ok").ConfigureAwait(true);
                                        }
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                    // Builds the displayed report from the same rows kept for
                                    // printing.
                                    RELATORIO = await _relatorioRepository.Monta_Servicos_Vendidos(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIAL, DATA_FINAL, ListaServicoVendido).ConfigureAwait(true);
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }
                            break;
                        }
                    case 5:
                    case 25:
                        {
                            // RPS billing for a day (5) or a period (25); this is the case that
                            // fills ListaRPS, which the caixa report and caixa print also read.
                            VISIVEL_LST_CAIXA_FAT_RPS_DIA = true;

                            if (COD_PROG == 5)
                            {
                                TITULO_TELA = "Faturamento RPS Dia";
                            }
                            else
                            {
                                TITULO_TELA = "Faturamento RPS Período";
                            }

                            try
                            {
                                //****** Verifica se pede a senha ******
                                if ((COD_PROG == 90) && (App.SENHAS.SENHA_FECHAMENTO != 0) )
                                {
                                    // COD_PROG is 5 or 25 in this case, so the closing-password
                                    // branch is never taken and the else-if below decides whether
                                    // SENHA_RELATORIOS is asked.
                                    bool x = await Pega_Senha(App.SENHAS.SENHA_FECHAMENTO).ConfigureAwait(true);
                                    if (x == false)
                                    {
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                }
                                else if ((COD_PROG != 90) && (App.SENHAS.SENHA_RELATORIOS != 0))
                                {
                                    bool x = await Pega_Senha(App.SENHAS.SENHA_RELATORIOS).ConfigureAwait(true);
                                    if (x == false)
                                    {
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                }

                                IsBusy = true;
                                LoadingMessage = "Aguarde...";
                                await Task.Delay(App.DelayIsBusy);
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                // Same request fields as the other report cases, posted to the RPS
                                // list endpoint.
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/ListaRPS");
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                REL.COD_PROG = COD_PROG;
                                REL.DIA_PER = DIA_PER;
                                if (EXECUTAR_FECHAMENTO)
                                {
                                    REL.EXECUTAR_FECHAMENTO = 1;
                                }
                                else
                                {
                                    REL.EXECUTAR_FECHAMENTO = 0;
                                }
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    // ListaRPS is replaced by this result even when it is empty,
                                    // before the empty check pops the page.
                                    ListaRPS = JsonConvert.DeserializeObject<List<TAB_RPS>>(retorno.Result);
                                    if (ListaRPS.Count == 0)
                                    {
                                        IsBusy = false;
                                        LoadingMessage = "";
                                        if (COD_PROG == 25)
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar, não esquecer de selecionar Data Inicial e Final", "Ok").ConfigureAwait(true);
                                        }
                                        else
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar", "Ok").ConfigureAwait(true);
                                        }
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                    // Built from the freshly fetched ListaRPS with the same mode
                                    // and dates sent to the cloud.
                                    RELATORIO = await _relatorioRepository.Monta_Lista_RPS(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIAL, DATA_FINAL, ListaRPS).ConfigureAwait(true);
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }
                            break;
                        }
                    case 6:
                    case 26:
                        {
                            // Card billing for a day (6) or a period (26), stored in
                            // ListaFatCrtConv, the list shared with the covenant report.
                            VISIVEL_LST_FAT_CARTAO_DIA = true;

                            if (COD_PROG == 6)
                            {
                                TITULO_TELA = "Faturamento Cartão Dia";
                            }
                            else
                            {
                                TITULO_TELA = "Faturamento Cartão Período";
                            }

                            try
                            {
                                //****** Verifica se pede a senha ******
                                if ((App.SENHAS.SENHA_RELATORIOS != 0))
                                {
                                    bool x = await Pega_Senha(App.SENHAS.SENHA_RELATORIOS).ConfigureAwait(true);
                                    if (x == false)
                                    {
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                }

                                IsBusy = true;
                                LoadingMessage = "Aguarde...";
                                await Task.Delay(App.DelayIsBusy);
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                // Same request fields as the other report cases, posted to the
                                // card billing endpoint.
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/ListaFatCartao");
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                REL.COD_PROG = COD_PROG;
                                REL.DIA_PER = DIA_PER;
                                if (EXECUTAR_FECHAMENTO)
                                {
                                    REL.EXECUTAR_FECHAMENTO = 1;
                                }
                                else
                                {
                                    REL.EXECUTAR_FECHAMENTO = 0;
                                }
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    // Overwrites any covenant rows held from case 7 or 27;
                                    // printing after this uses card data.
                                    ListaFatCrtConv = JsonConvert.DeserializeObject<List<TAB_CAIXA>>(retorno.Result);
                                    if (ListaFatCrtConv.Count == 0)
                                    {
                                        IsBusy = false;
                                        LoadingMessage = "";
                                        if (COD_PROG == 26)
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar, não esquecer de selecionar Data Inicial e Final", "Ok").ConfigureAwait(true);
                                        }
                                        else
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar", "Ok").ConfigureAwait(true);
                                        }
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                    // The card report receives the closing flag as well; the
                                    // covenant builder in case 7 does not.
                                    RELATORIO = await _relatorioRepository.Monta_Faturamento_Cartao(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIAL, DATA_FINAL, ListaFatCrtConv).ConfigureAwait(true);
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }
                            break;
                        }
                    case 7:
                    case 27:
                        {
                            // Covenant billing for a day (7) or a period (27), stored in the same
                            // ListaFatCrtConv as card billing.
                            VISIVEL_LST_FAT_CONVENIO_DIA = true;

                            if (COD_PROG == 7)
                            {
                                TITULO_TELA = "Faturamento Convênio Dia";
                            }
                            else
                            {
                                TITULO_TELA = "Faturamento Convênio Período";
                            }

                            try
                            {
                                //****** Verifica se pede a senha ******
                                if ((App.SENHAS.SENHA_RELATORIOS != 0))
                                {
                                    bool x = await Pega_Senha(App.SENHAS.SENHA_RELATORIOS).ConfigureAwait(true);
                                    if (x == false)
                                    {
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                }

                                IsBusy = true;
                                LoadingMessage = "Aguarde...";
                                await Task.Delay(App.DelayIsBusy);
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/ListaFatConvenio");
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                REL.COD_PROG = COD_PROG;
                                REL.DIA_PER = DIA_PER;
                                if (EXECUTAR_FECHAMENTO)
                                {
                                    REL.EXECUTAR_FECHAMENTO = 1;
                                }
                                else
                                {
                                    REL.EXECUTAR_FECHAMENTO = 0;
                                }
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    // Card rows from case 6 or 26 are replaced here, so the
                                    // printer's card and covenant routines both see the last
                                    // fetched set.
                                    ListaFatCrtConv = JsonConvert.DeserializeObject<List<TAB_CAIXA>>(retorno.Result);
                                    if (ListaFatCrtConv.Count == 0)
                                    {
                                        IsBusy = false;
                                        LoadingMessage = "";
                                        if (COD_PROG == 27)
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar, não esquecer de selecionar Data Inicial e Final", "Ok").ConfigureAwait(true);
                                        }
                                        else
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar", "Ok").ConfigureAwait(true);
                                        }
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                    // No EXECUTAR_FECHAMENTO argument here, unlike the
                                    // neighbouring Monta_* calls.
                                    RELATORIO = await _relatorioRepository.Monta_Faturamento_Convenio(DIA_PER, DATA_INICIAL, DATA_FINAL, ListaFatCrtConv).ConfigureAwait(true);
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }
                            break;
                        }
                    case 8:
                    case 28:
                        {
                            // Occurrences for a day (8) or a period (28); besides the rows this
                            // case needs the sequence table.
                            VISIVEL_LST_OCORRENCIAS_DIA = true;

                            if (COD_PROG == 8)
                            {
                                TITULO_TELA = "Ocorrências Dia";
                            }
                            else
                            {
                                TITULO_TELA = "Ocorrências Período";
                            }

                            try
                            {
                                //****** Verifica se pede a senha ******
                                if ((App.SENHAS.SENHA_RELATORIOS != 0))
                                {
                                    bool x = await Pega_Senha(App.SENHAS.SENHA_RELATORIOS).ConfigureAwait(true);
                                    if (x == false)
                                    {
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                }

                                IsBusy = true;
                                LoadingMessage = "Aguarde...";
                                await Task.Delay(App.DelayIsBusy);
                                TAB_SEQUENCIAL _sequencial = new TAB_SEQUENCIAL();
                                // The sequence table is read before the request and passed to
                                // Monta_Ocorrencias; the new TAB_SEQUENCIAL from the line above is
                                // replaced by this result.
                                _sequencial = await Pega_Sequencial.Pega_TODOS_SEQUENCIAIS().ConfigureAwait(true);
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/ListaOcorrenciav2");
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                REL.COD_PROG = COD_PROG;
                                REL.DIA_PER = DIA_PER;
                                if (EXECUTAR_FECHAMENTO)
                                {
                                    REL.EXECUTAR_FECHAMENTO = 1;
                                }
                                else
                                {
                                    REL.EXECUTAR_FECHAMENTO = 0;
                                }
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    // Occurrence rows are kept in ListaOcorrencias for Imprime's
                                    // codes 8 and 28.
                                    ListaOcorrencias = JsonConvert.DeserializeObject<List<TAB_OCORRENCIAS>>(retorno.Result);
                                    if (ListaOcorrencias.Count == 0)
                                    {
                                        IsBusy = false;
                                        LoadingMessage = "";
                                        if (COD_PROG == 28)
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar, não esquecer de selecionar Data Inicial e Final", "Ok").ConfigureAwait(true);
                                        }
                                        else
                                        {
                                            await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar", "Ok").ConfigureAwait(true);
                                        }
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                    // Passes the sequences read before the request together with
                                    // the rows.
                                    RELATORIO = await _relatorioRepository.Monta_Ocorrencias(DIA_PER, EXECUTAR_FECHAMENTO, DATA_INICIAL, DATA_FINAL, _sequencial, ListaOcorrencias).ConfigureAwait(true);
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }
                            break;
                        }
                    case 47:
                        {
                            // Covenant payments over DATA_INICIAL to DATA_FINAL, with no
                            // day/period distinction and no date-order check, since 47 is not
                            // among the period codes.
                            VISIVEL_LST_PAGAMENTOS_CONVENIO = true;
                            TITULO_TELA = "Pagamentos dos Convênios";
                            
                            try
                            {
                                //****** Verifica se pede a senha ******
                                if ((App.SENHAS.SENHA_RELATORIOS != 0))
                                {
                                    bool x = await Pega_Senha(App.SENHAS.SENHA_RELATORIOS).ConfigureAwait(true);
                                    if (x == false)
                                    {
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                }

                                IsBusy = true;
                                LoadingMessage = "Aguarde...";
                                await Task.Delay(App.DelayIsBusy);
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/GetAllConvenioPago");
                                
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                // COD_PROG, DIA_PER and EXECUTAR_FECHAMENTO are not assigned in
                                // this case, so the request carries whatever an earlier post on
                                // this instance left in REL, or the defaults of a new
                                // PEDE_REL_CAIXA.
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;
                                // CPF_CNPJ and PLACA are set to empty strings and stay that way in
                                // REL for any later request.
                                REL.CPF_CNPJ = ""; 
                                REL.PLACA = "";

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    // Payment rows are kept in ListaConvenioPago for Imprime's
                                    // code 47.
                                    ListaConvenioPago = JsonConvert.DeserializeObject<List<TAB_CONVENIO_PAGO>>(retorno.Result);
                                    if (ListaConvenioPago.Count == 0)
                                    {
                                        IsBusy = false;
                                        LoadingMessage = "";
                                        await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar", "Ok").ConfigureAwait(true);
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                    // This builder takes only the dates and the rows.
                                    RELATORIO = await _relatorioRepository.Monta_ListaConvenioPago(DATA_INICIAL, DATA_FINAL, ListaConvenioPago).ConfigureAwait(true);
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }
                            break;
                        }
                    case 52:
                        {
                            // Covenant debits as of today; the dates chosen on screen are ignored.
                            VISIVEL_LST_DEBITOS_DOS_CONVENIOS = true;
                            TITULO_TELA = "Débitos dos Convênios";

                            try
                            {
                                //****** Verifica se pede a senha ******
                                if ((App.SENHAS.SENHA_RELATORIOS != 0))
                                {
                                    bool x = await Pega_Senha(App.SENHAS.SENHA_RELATORIOS).ConfigureAwait(true);
                                    if (x == false)
                                    {
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                }

                                IsBusy = true;
                                LoadingMessage = "Aguarde...";
                                await Task.Delay(App.DelayIsBusy);
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/GetAllConvenioDebito");

                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                // Both dates become today's date at midnight (e.g. run at 14:30 on
                                // the 15th gives the 15th 00:00 for start and end), and REL keeps
                                // these dates afterwards.
                                REL.DATA_INICIO = DateTime.Now.Date;
                                REL.DATA_FINAL = DateTime.Now.Date;
                                REL.CPF_CNPJ = "";
                                REL.PLACA = "";

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    // Debit rows are kept in ListaConvenioDebito for Imprime's
                                    // code 52.
                                    ListaConvenioDebito = JsonConvert.DeserializeObject<List<TAB_CONVENIO_DEBITOS>>(retorno.Result);
                                    if (ListaConvenioDebito.Count == 0)
                                    {
                                        IsBusy = false;
                                        LoadingMessage = "";
                                        await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar", "Ok").ConfigureAwait(true);
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                    // The debit report is built from the rows alone.
                                    RELATORIO = await _relatorioRepository.Monta_ListaConvenioDebito(ListaConvenioDebito).ConfigureAwait(true);
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }
                            break;
                        }
                    // Wipes all covenant debits, locally and then in the cloud, after the level
                    // set by App.PEDE_SENHA_MESTRE is satisfied.
                    case 70:
                        {
                            // Outside the inner try; Pega_Senha catches its own errors and returns
                            // false on them, which pops the page.
                            bool x = await Pega_Senha(App.PEDE_SENHA_MESTRE).ConfigureAwait(true);
                            if (x == false)
                            {
                                await _navigation.PopAsync().ConfigureAwait(true);
                                return;
                            }

                            try
                            {
                                IsBusy = true;
                                LoadingMessage = "Zerando débitos de convênio";
                                await Task.Delay(App.DelayIsBusy);
                                IConvenioRepository _convenioRepository = new ConvenioRepository();
                                // The local debits are zeroed before the cloud request, so a later
                                // HTTP failure leaves the device cleared while the cloud is not.
                                await _convenioRepository.ZeraAllConvenioDebito().ConfigureAwait(true);
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                // The request is sent after the local zeroing and the server check
                                // complete.
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/APAGA_DEBITOS_CONVENIOS");
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                REL.COD_PROG = COD_PROG;
                                REL.DIA_PER = DIA_PER;
                                if (EXECUTAR_FECHAMENTO)
                                {
                                    REL.EXECUTAR_FECHAMENTO = 1;
                                }
                                else
                                {
                                    REL.EXECUTAR_FECHAMENTO = 0;
                                }
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    // The body is read into ListaCaixa without an empty check; any
                                    // parseable list, empty or not, counts as success here.
                                    ListaCaixa = JsonConvert.DeserializeObject<List<TAB_CAIXA>>(retorno.Result);
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }

                                IsBusy = false;
                                LoadingMessage = "";
                                await Application.Current.MainPage.DisplayAlert("Zeramento", "Apagado Débitos do Convênio", "Ok").ConfigureAwait(true);
                                // Success returns to the home page instead of popping the report
                                // page.
                                BackToHome.VoltarNome(_navigation);
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }

                            break;
                        }
                    // Releases RPS/NFSe generation again for the chosen period through the
                    // RecuperaRPS endpoint, behind the App.PEDE_SENHA_MESTRE password level.
                    case 61:
                        {
                            bool x = await Pega_Senha(App.PEDE_SENHA_MESTRE).ConfigureAwait(true);
                            if (x == false)
                            {
                                await _navigation.PopAsync().ConfigureAwait(true);
                                return;
                            }

                            try
                            {
                                // Here the server check runs before the busy overlay is raised,
                                // the reverse of the report cases.
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                IsBusy = true;
                                LoadingMessage = "Permite gerar novamente NFSe/RPS";
                                await Task.Delay(App.DelayIsBusy);
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/RecuperaRPS");
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                REL.COD_PROG = COD_PROG;
                                REL.DIA_PER = DIA_PER;
                                // EXECUTAR_FECHAMENTO is sent as 0 directly instead of being
                                // derived from the flag.
                                REL.EXECUTAR_FECHAMENTO = 0;
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    // The success body is read as a JSON boolean; a body that is
                                    // not a boolean throws into the inner catch before the success
                                    // message.
                                    bool RET = JsonConvert.DeserializeObject<bool>(retorno.Result);
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    // On HTTP failure this case returns without popping the page,
                                    // unlike the report cases.
                                    return;
                                }

                                IsBusy = false;
                                LoadingMessage = "";
                                await Application.Current.MainPage.DisplayAlert("NFSe/RPS", "Permite gerar novamente NFSe/RPS no período solicitado.", "Ok").ConfigureAwait(true);

                                BackToHome.VoltarNome(_navigation);
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }

                            break;
                        }
                    // Sends the period's XML files by e-mail to the accountant address held in
                    // App.CLIENTERPS, unless the RPS mode is configured.
                    case 60:
                        {
                            // The password is required only when App.PARAMETROS.GERA_NFSE is 1;
                            // otherwise the case continues without a prompt.
                            if (App.PARAMETROS.GERA_NFSE == 1)
                            {
                                bool x = await Pega_Senha(App.PEDE_SENHA_MESTRE).ConfigureAwait(true);
                                if (x == false)
                                {
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }
                            }
                            try
                            {
                                // With GERA_RPS equal to 1 nothing is posted: the user is pointed
                                // to a separate program for RPS files and the page is popped.
                                if (App.PARAMETROS.GERA_RPS == 1)
                                {
                                    await Application.Current.MainPage.DisplayAlert("Atenção!!", "Para gerar os RPS use o programa lordaFenRPSparaNFSe que vai recuperar os registros da Nuvem e gerar seus arquivos. Dúvidas? Fale com a lordaFen.", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }

                                IsBusy = true;
                                LoadingMessage = "XML por EMAIL";
                                await Task.Delay(App.DelayIsBusy);
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/ENVIAR_XML_EMAIL");
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                REL.COD_PROG = COD_PROG;
                                REL.DIA_PER = DIA_PER;
                                if (EXECUTAR_FECHAMENTO)
                                {
                                    REL.EXECUTAR_FECHAMENTO = 1;
                                }
                                else
                                {
                                    REL.EXECUTAR_FECHAMENTO = 0;
                                }
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;
                                // Accountant e-mail, trade name and IBGE code come from
                                // App.CLIENTERPS; the token field is sent as an empty string.
                                REL.EMAIL_CONTADOR = App.CLIENTERPS.EMAIL;
                                REL.NOME_FANTASIA = App.CLIENTERPS.NOME;
                                REL.TOKEN_TECNOSPEED = "";
                                REL.COD_IBGE = App.CLIENTERPS.COD_IBGE;

                                // The address is checked with Valida.IsValidEmail before any
                                // request; a rejected address clears the overlay, asks for a
                                // correction and pops the page.
                                if (!Valida.IsValidEmail(REL.EMAIL_CONTADOR))
                                {
                                    IsBusy = false;
                                    LoadingMessage = string.Empty;
                                    await Application.Current.MainPage.DisplayAlert("Corrigir", "Email do Contador é inválido", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                string RETORNO = string.Empty;
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    RETORNO = JsonConvert.DeserializeObject<string>(retorno.Result);
                                    // The reply is a JSON string compared exactly: "ok" means
                                    // sent, "sem" means no XML in the period, "em desenvolvimento"
                                    // means not available yet; anything else is reported as a
                                    // failed e-mail. All four outcomes then go back home.
                                    if (RETORNO == "ok")
                                    {
                                        await Application.Current.MainPage.DisplayAlert("XML enviado",
                                        "Verificar se Contador recebeu os XML", "Ok").ConfigureAwait(true);
                                    }
                                    else if (RETORNO == "sem")
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Sem XML",
                                        "Sem XML no periodo solicitado", "Ok").ConfigureAwait(true);
                                    }
                                    else if (RETORNO == "em desenvolvimento")
                                    {
                                        await Application.Current.MainPage.DisplayAlert("RPS",
                                        "Em desenvolvimento", "Ok").ConfigureAwait(true);
                                    }
                                    else
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Erro XML",
                                        "Erro ao enviar EMAIL, tente novamente...", "Ok").ConfigureAwait(true);
                                    }
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    // The status message adds RETORNO, which is assigned only in
                                    // the success branch above.
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem. " + RETORNO,
                                        "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }

                                IsBusy = false;
                                LoadingMessage = "";
                                BackToHome.VoltarNome(_navigation);

                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }

                            break;
                        }
                    // Resets the total-zeroing counter on the device only; no cloud request is
                    // made.
                    case 96:
                        {
                            bool x = await Pega_Senha(App.PEDE_SENHA_MESTRE).ConfigureAwait(true);
                            if (x == false)
                            {
                                await _navigation.PopAsync().ConfigureAwait(true);
                                return;
                            }

                            try
                            {
                                // Two confirmations are required; answering "Não" to either leaves
                                // the switch with the page still open and nothing changed.
                                if (await Application.Current.MainPage.DisplayAlert("ATENÇÃO !!!", "Deseja MESMO APAGAR O CONTADOR DE ZERAMENTO TOTAL ?", "Sim", "Não").ConfigureAwait(true))
                                {
                                    if (await Application.Current.MainPage.DisplayAlert("ATENÇÃO !!!", "CERTEZA ? NÃO SERÁ POSSÍVEL RECUPERAR DEPOIS.", "Sim", "Não").ConfigureAwait(true))
                                    {
                                        IsBusy = true;
                                        LoadingMessage = "Zerando Contador";
                                        await Task.Delay(App.DelayIsBusy);
                                        // Local sequence reset, awaited before the success message
                                        // and the return home.
                                        await Pega_Sequencial.ZERA_CONTADOR_ZERAMENTO().ConfigureAwait(true);
                                        IsBusy = false;
                                        LoadingMessage = "";
                                        await Application.Current.MainPage.DisplayAlert("Zeramento", "Zeramento Executado", "Ok").ConfigureAwait(true);
                                        BackToHome.VoltarNome(_navigation);
                                    }
                                }
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }

                            break;
                        }
                    // Asks the cloud to remove movements older than six months for this store;
                    // after the password there is no extra confirmation.
                    case 97:
                        {
                            bool x = await Pega_Senha(App.PEDE_SENHA_MESTRE).ConfigureAwait(true);
                            if (x == false)
                            {
                                await _navigation.PopAsync().ConfigureAwait(true);
                                return;
                            }

                            try
                            {
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                IsBusy = true;
                                LoadingMessage = "Zerando Movimentos mais de 6 meses";
                                await Task.Delay(App.DelayIsBusy);
                                // The dates and codes are sent as in the report cases; which
                                // records count as older than six months is decided by the
                                // endpoint.
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/ZERA_MOV_MAIS_6_MESES");
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                REL.COD_PROG = COD_PROG;
                                REL.DIA_PER = DIA_PER;
                                if (EXECUTAR_FECHAMENTO)
                                {
                                    REL.EXECUTAR_FECHAMENTO = 1;
                                }
                                else
                                {
                                    REL.EXECUTAR_FECHAMENTO = 0;
                                }
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    ListaCaixa = JsonConvert.DeserializeObject<List<TAB_CAIXA>>(retorno.Result);
                                    // A null or empty list ends with "Não existem dados para
                                    // mostrar" and a pop, so "Zeramento Executado" is shown only
                                    // when the reply has rows.
                                    if (ListaCaixa == null || ListaCaixa.Count == 0)
                                    {
                                        IsBusy = false;
                                        LoadingMessage = "";
                                        await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar", "Ok").ConfigureAwait(true);
                                        await _navigation.PopAsync().ConfigureAwait(true);
                                        return;
                                    }
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    await _navigation.PopAsync().ConfigureAwait(true);
                                    return;
                                }

                                IsBusy = false;
                                LoadingMessage = "";
                                // Success message, then the home page.
                                await Application.Current.MainPage.DisplayAlert("Zeramento", "Zeramento Executado", "Ok").ConfigureAwait(true);
                                BackToHome.VoltarNome(_navigation);
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }

                            break;
                        }
                    // Deletes every movement in the cloud and then resets the local sequences and
                    // the movement day, after the password and two confirmations.
                    case 98:
                        {
                            bool x = await Pega_Senha(App.PEDE_SENHA_MESTRE).ConfigureAwait(true);
                            if (x == false)
                            {
                                await _navigation.PopAsync().ConfigureAwait(true);
                                return;
                            }

                            try
                            {
                                // Declining either dialog skips everything below and keeps the
                                // page open.
                                if (await Application.Current.MainPage.DisplayAlert("ATENÇÃO !!!", "Deseja MESMO APAGAR TODOS OS MOVIMENTOS ?", "Sim", "Não").ConfigureAwait(true))
                                {
                                    if (await Application.Current.MainPage.DisplayAlert("ATENÇÃO !!!", "CERTEZA ? NÃO SERÁ POSSÍVEL RECUPERAR DEPOIS.", "Sim", "Não").ConfigureAwait(true))
                                    {
                                        IsBusy = true;
                                        LoadingMessage = "Zerando Movimentos";
                                        await Task.Delay(App.DelayIsBusy);
                                        DatabaseHelper _db = new DatabaseHelper();
                                        await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                        string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/APAGA_MOVIMENTOS");
                                        REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                        REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                        REL.COD_PROG = COD_PROG;
                                        REL.DIA_PER = DIA_PER;
                                        if (EXECUTAR_FECHAMENTO)
                                        {
                                            REL.EXECUTAR_FECHAMENTO = 1;
                                        }
                                        else
                                        {
                                            REL.EXECUTAR_FECHAMENTO = 0;
                                        }
                                        REL.DATA_INICIO = DATA_INICIAL;
                                        REL.DATA_FINAL = DATA_FINAL;

                                        var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                            new JsonSerializerSettings
                                            {
                                                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                            }), Encoding.UTF8, "application/json");
                                        HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                        if (response.IsSuccessStatusCode)
                                        {
                                            //******* Retorno
                                            var retorno = response.Content.ReadAsStringAsync();
                                            // A null or empty reply returns here, before the local
                                            // sequences and extras are touched, so the device
                                            // keeps its counters in that case.
                                            ListaCaixa = JsonConvert.DeserializeObject<List<TAB_CAIXA>>(retorno.Result);
                                            if (ListaCaixa == null || ListaCaixa.Count == 0)
                                            {
                                                IsBusy = false;
                                                LoadingMessage = "";
                                                await Application.Current.MainPage.DisplayAlert("Relatório", "Não existem dados para mostrar", "Ok").ConfigureAwait(true);
                                                await _navigation.PopAsync().ConfigureAwait(true);
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                            IsBusy = false;
                                            LoadingMessage = "";
                                            await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                            await _navigation.PopAsync().ConfigureAwait(true);
                                            return;
                                        }

                                        // Reached only after a reply with rows: all sequences are
                                        // zeroed and the total-zeroing sequence is advanced, in
                                        // that order.
                                        await Pega_Sequencial.ZERA_SEQUENCIAIS().ConfigureAwait(true);
                                        await Pega_Sequencial.Pega_SEQUENCIAL_ZERAMENTO_TOTAL(true).ConfigureAwait(true);

                                        // As in the caixa report, the extras row and App.EXTRAS
                                        // get today's day of month as DIA_MOVIMENTO and the row is
                                        // saved.
                                        IExtrasRepository _extraRepository = new ExtrasRepository();
                                        TAB_EXTRAS Extra_atual = await _extraRepository.GetAllExtra().ConfigureAwait(true);

                                        Extra_atual.DIA_MOVIMENTO = DateTime.Now.Day;
                                        App.EXTRAS.DIA_MOVIMENTO = DateTime.Now.Day;

                                        // ATUALIZA A TABELA COM O DIA ATUAL
                                        await _extraRepository.UpdateExtra(Extra_atual).ConfigureAwait(true);

                                        IsBusy = false;
                                        LoadingMessage = "";
                                        await Application.Current.MainPage.DisplayAlert("Zeramento", "Zeramento Executado", "Ok").ConfigureAwait(true);
                                        BackToHome.VoltarNome(_navigation);
                                    }
                                }
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }

                            break;
                        }
                    // Erases all local databases and asks the cloud to delete every registration
                    // and movement, then ends the process.
                    case 99:
                        {
                            bool x = await Pega_Senha(App.PEDE_SENHA_MESTRE).ConfigureAwait(true);
                            if (x == false)
                            {
                                await _navigation.PopAsync().ConfigureAwait(true);
                                return;
                            }

                            // The || short-circuits: answering "Não" to the first dialog skips the
                            // second one; either refusal breaks out of the switch with the page
                            // left open.
                            if (!await Application.Current.MainPage.DisplayAlert("ATENÇÃO !!!", "Deseja MESMO APAGAR TODOS OS CADASTRAMENTOS E MOVIMENTOS ?", "Sim", "Não").ConfigureAwait(true)
                                || !await Application.Current.MainPage.DisplayAlert("ATENÇÃO !!!", "TEM CERTEZA ?", "Sim", "Não").ConfigureAwait(true))
                            {
                                // The break leaves only the switch; the method then reaches the
                                // return below and the finally.
                                break;
                            }

                            try
                            {
                                IsBusy = true;
                                LoadingMessage = "Apagando Cadastro e Movimentos";
                                await Task.Delay(App.DelayIsBusy);

                                // Deletion starts on the device before any cloud request, so an
                                // HTTP failure afterwards still finds the local data gone.
                                string DIR = Microsoft.WindowsAzure.MobileServices.MobileServiceClient.DefaultDatabasePath;
                                string caminho = System.IO.Path.Combine(DIR, App.NOME_APP);
                                // The file named App.NOME_APP in the mobile client's default
                                // database folder is removed if present.
                                if (System.IO.File.Exists(caminho))
                                {
                                    System.IO.File.Delete(caminho);
                                }

                                // Then every *.db file directly in that folder; Directory.GetFiles
                                // without a search option does not look into subfolders.
                                string[] filePaths = System.IO.Directory.GetFiles(DIR, "*.db");
                                for (int i = 0; i < filePaths.Length; i++)
                                {
                                    System.IO.File.Delete(filePaths[i]);
                                }

                                // The server check and the request below run after the local files
                                // are gone.
                                DatabaseHelper _db = new DatabaseHelper();
                                await _db.Verifica_Atualizando_Servidor().ConfigureAwait(true);
                                string url = aldeVio.Helpers.Nuvem.Url("http://relatorios-nuvem.example/APAGA_TUDO");
                                REL.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                                REL.NUMERO_LOJA = App.LOJA_SELECIONADA;
                                REL.COD_PROG = COD_PROG;
                                REL.DIA_PER = DIA_PER;
                                if (EXECUTAR_FECHAMENTO)
                                {
                                    REL.EXECUTAR_FECHAMENTO = 1;
                                }
                                else
                                {
                                    REL.EXECUTAR_FECHAMENTO = 0;
                                }
                                REL.DATA_INICIO = DATA_INICIAL;
                                REL.DATA_FINAL = DATA_FINAL;

                                var content = new StringContent(JsonConvert.SerializeObject(REL, Formatting.None,
                                    new JsonSerializerSettings
                                    {
                                        DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
                                    }), Encoding.UTF8, "application/json");
                                HttpResponseMessage response = await client.PostAsync(url, content).ConfigureAwait(true);
                                if (response.IsSuccessStatusCode)
                                {
                                    //******* Retorno
                                    var retorno = response.Content.ReadAsStringAsync();
                                    // The reply is read into ListaCaixa without a count check; on
                                    // success the user is told to restart.
                                    ListaCaixa = JsonConvert.DeserializeObject<List<TAB_CAIXA>>(retorno.Result);
                                }
                                else
                                {
                                    var Retorno1 = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                    IsBusy = false;
                                    LoadingMessage = "";
                                    await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                    // On HTTP failure the alert is shown and the process is ended
                                    // as well, since the local databases are already deleted.
                                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                                }

                                IsBusy = false;
                                LoadingMessage = "";
                                await Application.Current.MainPage.DisplayAlert("Zeramento", "TODOS OS CADASTRAMENTOS E MOVIMENTOS APAGADOS. Reiniciar Programa.", "Ok").ConfigureAwait(true);
                                // The process ends after the user closes the final alert, so the
                                // break below is not reached on this path.
                                System.Diagnostics.Process.GetCurrentProcess().Kill();
                            }
                            catch
                            {
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                            }

                            break;
                        }
                }

                #endregion Relatorio_Geral
                // Every case that does not return earlier arrives here after its break; the
                // finally then clears the busy state.
                return;
            }
            catch
            {
                // Catches what the inner try blocks do not cover, such as the first alerts and
                // pops, the date check, the password calls placed outside them and the code 99
                // confirmations.
                await Application.Current.MainPage.DisplayAlert("Erro !!!", "GerarRelatorio",  "OK").ConfigureAwait(true);
            }
            finally
            {
                // Runs on every exit of GeraRelatorio, including returns from inside the cases, so
                // the overlay is cleared even when a case returned before resetting it.
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }
    }
}
