/*
 * Drives the main menu of a Xamarin.Forms app. The Entrada, Consulta, Relatório, Recebimentos and
 * Pagamentos commands each run a gate sequence before pushing a page on the INavigation passed to
 * the constructor. The sequence reloads the authorization record into App.AUTORIZADO, turns its
 * validity date into a day count that blocks or warns, checks registration, activation, payment
 * and printer settings, and, for the last three, asks for a supervisor or master password whose
 * level comes from App.SENHAS. Programação skips the registration and payment gates but shares the
 * password prompt. The constructor wires the commands, copies printer settings from Preferences
 * into fields, starts the daily open-movement check and may print an opening receipt on a
 * background task, while account deletion wipes local .db files, posts a request to the cloud and
 * kills the process.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Input;
using System.Net.Http;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Essentials;

using Newtonsoft.Json;

using Xamarin.Forms;
using Acr.UserDialogs;

using Microsoft.WindowsAzure.MobileServices;

using aldeVio.Helpers;

using aldeVio.Services.Parametros;
using aldeVio.Services.Autorizado;
using aldeVio.Services.Extras;
using aldeVio.Services.ClienteRPS;
using aldeVio.Services.Operadores;
using aldeVio.PedeSenha;
using aldeVio.Utils;


using aldeVio.Views.Ajuda;
using aldeVio.Views.Entrada;
using aldeVio.Views.ConsultaPatio;
using aldeVio.Views.PagamentoOnLineView;
using aldeVio.Services.AtualizandoServidor;
using aldeVio.Views.PagamentoOnLineTransparente;
using aldeVio.Views.PagRecDiversos;
using System.Drawing;
using aldeVio.Models;
using aldeVio.Services.Sequencial;
using Color = System.Drawing.Color;

namespace aldeVio.ViewModels.Main
{
    /// <summary>
    /// Most state read and written here sits on static App members (AUTORIZADO, PARAMETROS, SENHAS,
    /// EXTRAS, CLIENTERPS, USA_IMPRESSORA), so changes such as the in-memory payment block are
    /// visible app-wide. Per-instance state is limited to the navigation reference, the busy
    /// fields, the printer settings copied at construction and two flags.
    /// </summary>
    public class MainViewModel : INotifyPropertyChanged
    {


        /// <summary>
        /// Toast texts used by the gates. This one is shown when App.AUTORIZADO.ATIVO is false.
        /// FALTA_PAGTO is for a blocked non-reseller, MSG_FAZER_CADASTRO for a failed
        /// Check_Cadastro_cliente, and VENCENDO_MENSALIDADE for a validity window of five days or
        /// fewer.
        /// </summary>
        private string MSG_ERRO = "Celular não ativado, entre em PROGRAMAÇÃO, faça o cadastro e contacte a lordaFen.";
        private string FALTA_PAGTO = "Celular temporariamente bloqueado por falta de Pagamento";
        private string MSG_FAZER_CADASTRO = "Fazer Cadastro do Usuário, vá em PROGRAMAÇÃO -> Cadastra Usuário";
        private string VENCENDO_MENSALIDADE = "Mensalidade VENCENDO, se desejar continuar usando, RENOVE sua Licença";
        /// <summary>
        /// Printer settings are copied once from Preferences in the constructor. Later
        /// Preferences.Set calls, such as the switch to NENHUMA after a failed print or the
        /// clearing in the INX branch, change only storage. The printer checks in the commands keep
        /// using these copies until a new view model is built.
        /// </summary>
        private string NOME_IMPRESSORA_BLUETOOTH;
        private String LINHAS_RODAPE;
        private Boolean USA_WIFI;
        /// <summary>
        /// Set just before the opening receipt is queued. As an instance field it begins false for
        /// every new view model, so it guards only within one instance.
        /// </summary>
        private Boolean JA_IMPRIMI_CUPOM_ABERTURA;
        private String IP_WIFI;
        /// <summary>
        /// Recomputed from the day count at the start of each gated command before it is read, so a
        /// value left over from an earlier command is not used.
        /// </summary>
        private Boolean AVISAR_VENCENDO;

        /// <summary>
        /// Navigation stack passed to the constructor; every page and modal this class opens is
        /// pushed onto it.
        /// </summary>
        public INavigation _navigation;

        /// <summary>
        /// Backing fields for LoadingMessage and IsBusy. Write them through the properties so that
        /// PropertyChanged fires.
        /// </summary>
        private string loadingMessage;
        private bool isbusy;

        /// <summary>
        /// Bound from the view and also invoked directly by the constructor, which starts the same
        /// daily check without awaiting it.
        /// </summary>
        public ICommand ChecaMovimentoAbertoCommand { private set; get; }

        public ICommand NovaVersaoCommand { private set; get; }

        public ICommand NovaVersaoUpgradeCommand { private set; get; }

        public ICommand NossoSiteCommand { private set; get; }

        public ICommand EntradaCommand { private set; get; }

        public ICommand ConsultaCommand { private set; get; }

        public ICommand RelatorioCommand { private set; get; }

        public ICommand RecebimentosCommand { private set; get; }

        public ICommand PagamentosCommand { private set; get; }

        public ICommand ProgramacaoCommand { private set; get; }

        public ICommand tool_ajudaCommand { private set; get; }

        public ICommand ToolbarItemCommand { private set; get; }

        /// <summary>
        /// Unlike the other commands, this one has a public setter, so it can be replaced after
        /// construction.
        /// </summary>
        public ICommand tool_ExcluirContaCommand { set; get; }

        /// <summary>
        /// Deletes the account in two stages: first the local database files, then a post to the
        /// APAGA_TUDO endpoint for this CPF/CNPJ. Both HTTP outcomes, success or failure status,
        /// end by killing the process. An exception thrown anywhere in the inner block instead ends
        /// in the error alert after it, and the app keeps running. The outer finally clears the
        /// busy overlay.
        /// </summary>
        async Task Executatool_ExcluirContaCommand()
        {
            // First of two confirmations. Answering Não to either one returns before anything is
            // touched.
            if (await Application.Current.MainPage.DisplayAlert("ATENÇÃO !!!", "DESEJA MESMO APAGAR SUA CONTA EM DEFINITIVO ?", "Sim", "Não").ConfigureAwait(true))
            {
                if (await Application.Current.MainPage.DisplayAlert("ATENÇÃO !!!", "TEM CERTEZA ? PODE VOLTAR RECADASTRANDO TUDO NOVAMENTE.", "Sim", "Não").ConfigureAwait(true))
                {
                    try
                    {
                        // Carries a caught exception out of the inner try, so the error alert is
                        // awaited outside the catch block. With 0 the switch has nothing to do.
                        var ExisteErro = 0;
                        try
                        {
                            IsBusy = true; LoadingMessage = "Apagando Cadastro e Movimentos";
                            // Waits App.DelayIsBusy after raising IsBusy, giving the bound overlay
                            // and message a chance to appear before the file and network work
                            // begins. The gated commands start with the same pause.
                            await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);

                            // The database named App.NOME_APP in the Mobile Services default
                            // folder is deleted first and separately, because the *.db sweep below
                            // catches it only if its name carries that extension. Local deletion
                            // happens before the cloud call, so if the request later fails or
                            // throws, the local files are already gone.
                            string ARQUIVO_DB = Path.Combine(MobileServiceClient.DefaultDatabasePath, App.NOME_APP);
                            if (File.Exists(ARQUIVO_DB))
                            {
                                File.Delete(ARQUIVO_DB);
                            }
                            // Removes every remaining file ending in .db from the same folder. Any
                            // exception from a deletion lands in the catch below and skips the
                            // cloud request.
                            foreach (var file in Directory.GetFiles(MobileServiceClient.DefaultDatabasePath, "*.db"))
                            {
                                File.Delete(file);
                            }

                            DatabaseHelper database_Helper = new DatabaseHelper();
                            // Runs the same DatabaseHelper step that
                            // ChecaMovimentoAbertoExecuteCommand runs, so both cloud requests are
                            // built only after it completes.
                            await database_Helper.Verifica_Atualizando_Servidor();

                            // The result of Nuvem.Url is joined to the endpoint name by plain
                            // concatenation. The base it returns therefore has to end with a slash
                            // for APAGA_TUDO to form a valid path.
                            var URL_Nuvem = aldeVio.Helpers.Nuvem.Url("http://servidor-nuvem.example/") + "APAGA_TUDO";


                            // The request body reuses PEDE_REL_CAIXA. The CPF/CNPJ fills both
                            // IDENTIFICADOR and CPF_CNPJ, and the store number comes from
                            // App.AUTORIZADO rather than App.LOJA_SELECIONADA. COD_PROG is 99
                            // here, where the daily check sends 1; the period and closing fields
                            // are zero and both dates are the current moment.
                            var asd = new PEDE_REL_CAIXA();
                            asd.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                            asd.CPF_CNPJ = App.AUTORIZADO.CPF_CNPJ;
                            asd.NUMERO_LOJA = App.AUTORIZADO.NUMERO_LOJA;
                            asd.COD_PROG = 99;

                            asd.DIA_PER = 0;
                            asd.EXECUTAR_FECHAMENTO = 0;
                            asd.DATA_INICIO = DateTime.Now;
                            asd.DATA_FINAL = DateTime.Now;

                            var http = new HttpClient();
                            var listaCaixa = new List<TAB_CAIXA>();
                            // DateTimeZoneHandling.Unspecified makes Json.NET write DateTime.Now
                            // without a UTC offset, so the server receives the device's local
                            // wall-clock time as it is. The daily check serializes its dates the
                            // same way.
                            var json = new StringContent(JsonConvert.SerializeObject(asd, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified }), System.Text.Encoding.UTF8, "application/json");
                            var response = await http.PostAsync(URL_Nuvem, json).ConfigureAwait(true);
                            // Only the status code decides the outcome. The body of a successful
                            // reply is parsed into a TAB_CAIXA list before the completion message.
                            if (response.IsSuccessStatusCode)
                            {
                                var contentJson = response.Content.ReadAsStringAsync().Result;
                                listaCaixa = JsonConvert.DeserializeObject<List<TAB_CAIXA>>(contentJson);
                            }
                            else
                            {
                                // On a non-success status the body is read, the user is told of a
                                // cloud error, and the process ends. The local files deleted above
                                // stay deleted.
                                var contentJson = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                                IsBusy = false; LoadingMessage = "";
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                Process.GetCurrentProcess().Kill();
                            }

                            IsBusy = false; LoadingMessage = "";

                            // The success path ends the same way as the failure path: the process
                            // is killed once the user dismisses the uninstall message.
                            await Application.Current.MainPage.DisplayAlert("Zeramento", "SEU CADASTRO FOI APAGADO,FAVOR DESINSTALAR ESTE APLICATIVO.", "Ok").ConfigureAwait(true);

                            Process.GetCurrentProcess().Kill();
                            return;
                        }
                        catch
                        {
                            // Any exception from file deletion, the DatabaseHelper call, the HTTP
                            // post or JSON parsing ends here. The message then shown is the same
                            // cloud error as for a failed status.
                            ExisteErro = 1;
                        }

                        switch (ExisteErro)
                        {
                            case 1:
                                await Application.Current.MainPage.DisplayAlert("Erro", "Ocorreu erro na Nuvem.", "Ok").ConfigureAwait(true);
                                break;
                        }
                    }
                    finally
                    {
                        // Clears the overlay even if the alert call itself throws.
                        IsBusy = false;
                        LoadingMessage = "";

                    }
                }
            }
        }
        /// <summary>
        /// Order matters here. Commands are wired and printer settings loaded before the daily
        /// check starts, and App.USA_IMPRESSORA is decided before the receipt block reads it. The
        /// constructor expects App.AUTORIZADO, App.EXTRAS and App.PARAMETROS to be loaded already,
        /// since the daily check and the receipt test read them straight away.
        /// </summary>
        public MainViewModel(INavigation xNavigation)
        {
            IsBusy = false; LoadingMessage = "";
            _navigation = xNavigation;

            ChecaMovimentoAbertoCommand = new Command(
                async () => await ChecaMovimentoAbertoExecuteCommand().ConfigureAwait(true));
            NossoSiteCommand = new Command(
                async () => await ExecutaNossoSiteCommand().ConfigureAwait(true));
            EntradaCommand = new Command(
                async () => await ExecutaEntradaCommand().ConfigureAwait(true));
            ConsultaCommand = new Command(
                async () => await ExecutaConsultaCommand().ConfigureAwait(true));
            RelatorioCommand = new Command(
                async () => await ExecutaRelatorioCommand().ConfigureAwait(true));
            RecebimentosCommand = new Command(
                async () => await ExecutaRecebimentosCommand().ConfigureAwait(true));
            PagamentosCommand = new Command(
                async () => await ExecutaPagamentosCommand().ConfigureAwait(true));
            ProgramacaoCommand = new Command(
                async () => await ExecutaProgramacaoCommand().ConfigureAwait(true));
            tool_ajudaCommand = new Command(
                async () => await Executatool_ajudaCommand().ConfigureAwait(true));
            ToolbarItemCommand = new Command(
                async () => await ExecutaToolbarItemCommand().ConfigureAwait(true));
            tool_ExcluirContaCommand = new Command(
                async () => await Executatool_ExcluirContaCommand().ConfigureAwait(true));

            // Preferences.Get with a default means a missing key yields "", "3", false and ""
            // respectively for the four settings.
            NOME_IMPRESSORA_BLUETOOTH = Preferences.Get("NOME_IMPRESSORA_BLUETOOTH", "");
            LINHAS_RODAPE = Preferences.Get("LINHAS_RODAPE", "3");

            USA_WIFI = Preferences.Get("USA_WIFI", false);
            IP_WIFI = Preferences.Get("IP_WIFI", "");

            // The printer counts as in use only when a name is stored and it is not the NENHUMA
            // marker: "" gives false, NENHUMA gives false, and any other name gives true. The
            // result is stored on the static App.USA_IMPRESSORA.
            if ((NOME_IMPRESSORA_BLUETOOTH.Length > 0) && (NOME_IMPRESSORA_BLUETOOTH != "NENHUMA"))
            {
                App.USA_IMPRESSORA = true;
            }
            else
            {
                App.USA_IMPRESSORA = false;
            }

            // Not awaited. The constructor continues as soon as the check reaches its first
            // pending await, so the receipt logic below can start while the message alert or the
            // cloud request is still in progress.
            ChecaMovimentoAbertoExecuteCommand();

            // The opening receipt needs all three conditions: the IMPRIME_CUPOM_ABERTURA parameter
            // equal to 1, no receipt yet from this instance, and a printer in use according to the
            // test above.
            if (App.PARAMETROS.IMPRIME_CUPOM_ABERTURA == 1 && !JA_IMPRIMI_CUPOM_ABERTURA && App.USA_IMPRESSORA)
            { 
                // Set before the configuration test, so an incomplete configuration also counts as
                // handled and only the red toast is shown.
                JA_IMPRIMI_CUPOM_ABERTURA = true;
                // The configuration is incomplete when the printer name is null, the footer line
                // count is empty, or Wi-Fi printing is on with no IP. The same test guards the
                // printer step of every gated command.
                if (NOME_IMPRESSORA_BLUETOOTH == null || string.IsNullOrEmpty(LINHAS_RODAPE) || (USA_WIFI == true && string.IsNullOrEmpty(IP_WIFI)))
                {
                    var toastConfig1 = new ToastConfig("Configurar IMPRESSORA, vá em PROGRAMAÇÃO -> Configura Impressora");
                    toastConfig1.Position = ToastPosition.Bottom;
                    toastConfig1.SetDuration(2500);
                    toastConfig1.SetBackgroundColor(Color.Red);
                    UserDialogs.Instance.Toast(toastConfig1);
                }
                else
                {
                    // The printing runs on a thread-pool task that the constructor does not wait
                    // for. Construction can return before the receipt is printed and the sequence
                    // row is updated.
                    Task.Run(async () =>
                    {
                        ImprimeRecibo IMPR = new ImprimeRecibo();

                        ISequencialRepository _sequencialRepository = new SequencialRepository();
                        // GetAllSequencial yields one TAB_SEQUENCIAL record holding the counters.
                        // The RPS branch passes the whole record, and the other branch passes only
                        // SEQUENCIAL_ABERTURA.
                        TAB_SEQUENCIAL _sequencial = await _sequencialRepository.GetAllSequencial().ConfigureAwait(true);
                        var toast = new ToastConfig("Imprimindo Cupom de Abertura");
                        toast.Position = ToastPosition.Bottom;
                        toast.SetDuration(2500);
                        toast.SetBackgroundColor(Color.Green);
                        UserDialogs.Instance.Toast(toast);

                        // With GERA_RPS equal to 1, the RPS series is printed instead of the
                        // opening receipt, and this branch saves no counter here.
                        if (App.PARAMETROS.GERA_RPS == 1)
                        {
                            if (!await IMPR.Imprime_Serie_RPS(_sequencial).ConfigureAwait(true))
                            {
                                // A failed print stores NENHUMA as the printer name, so the next
                                // MainViewModel sets App.USA_IMPRESSORA to false and skips the
                                // receipt. The field in this instance keeps the old name.
                                Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", "NENHUMA");
                                toast = new ToastConfig("Configurar IMPRESSORA, vá em PROGRAMAÇÃO -> Configura Impressora");
                                toast.Position = ToastPosition.Bottom;
                                toast.SetDuration(2500);
                                toast.SetBackgroundColor(Color.Red);
                                UserDialogs.Instance.Toast(toast);
                            }
                        }
                        else
                        { 
                            // The receipt is printed with the current opening number. A failure is
                            // reported the same way as in the RPS branch.
                            if (!await IMPR.Cupom_Abertura(_sequencial.SEQUENCIAL_ABERTURA).ConfigureAwait(true))
                            {
                                Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", "NENHUMA");
                                toast = new ToastConfig("Configurar IMPRESSORA, vá em PROGRAMAÇÃO -> Configura Impressora");
                                toast.Position = ToastPosition.Bottom;
                                toast.SetDuration(2500);
                                toast.SetBackgroundColor(Color.Red);
                                UserDialogs.Instance.Toast(toast);
                            }
                            // the coupon advanced the report counter: the row is read again before this one is saved
                            _sequencial = await _sequencialRepository.GetAllSequencial().ConfigureAwait(true);
                            // The increment is applied to the freshly read row and saved whether
                            // or not printing succeeded. For example, a row read back with
                            // SEQUENCIAL_ABERTURA 41 is saved as 42.
                            _sequencial.SEQUENCIAL_ABERTURA++;
                            await _sequencialRepository.UpdateSequencial(_sequencial).ConfigureAwait(true);
                        }
                    }).ConfigureAwait(true);
                }
            }
        }
        /// <summary>
        /// Returns true only when all five client fields on App.CLIENTERPS are non-empty. A single
        /// null or "" among reseller name, name, CPF/CNPJ, mobile and contact e-mail makes it
        /// false. It reads the static record as loaded and does not query the repository.
        /// </summary>
        private bool Check_Cadastro_cliente()
        {

            if (string.IsNullOrEmpty(App.CLIENTERPS.NOME_REVENDA) || string.IsNullOrEmpty(App.CLIENTERPS.NOME) || 
                string.IsNullOrEmpty(App.CLIENTERPS.CPF_CNPJ) || string.IsNullOrEmpty(App.CLIENTERPS.CELULAR) ||
                string.IsNullOrEmpty(App.CLIENTERPS.EMAIL_CONTATO))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gate order for the entry screen: operators, client record, parameters and printer
        /// preference come first. Then a fresh authorization with its day count, registration,
        /// activation, payment block and expiry warning, and finally the printer fields and a
        /// version check. Each failing step shows its alert or toast and returns before
        /// DetalheEntradaView is pushed. Only the expiry warning and the version alert let the flow
        /// continue.
        /// </summary>
        async Task ExecutaEntradaCommand()
        {
            IsBusy = true;

            await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);

            IOperadorRepository _operadorRepository = new OperadorRepository();
            var listaOperadores = await _operadorRepository.GetAllOperador().ConfigureAwait(true);
            // An empty operator list stops here. IsBusy is cleared on each early return before its
            // alert is shown.
            if (listaOperadores.Count == 0)
            {
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert("* IMPORTANTE *",
                    "Ainda não tem OPERADOR cadastrado. IMPORTANTE fazer TODOS OS CADASTRAMENTOS, acesse o menu 'PROGRAMAÇÃO'.",
                    "Entendi").ConfigureAwait(true);
                return;
            }

            IClienteRPSRepository _clienteRPSRepository = new ClienteRPSRepository();
            var regClienteRPS = await _clienteRPSRepository.GetClienteRPS().ConfigureAwait(true);
            // A client record whose IDENTIFICADOR is null is treated as not yet registered.
            if (regClienteRPS.IDENTIFICADOR == null)
            {
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert("* IMPORTANTE *",
                    "Ainda não existe seu CADASTRO.\r\nAcesse o menu 'PROGRAMAÇÃO' e 'Cadastra Usuário deste Programa'.\r\nApós o cadastro o App estará LIBERADO.",
                    "Entendi").ConfigureAwait(true);
                return;
            }

            // The alert treats INX equal to 1 as parameters not yet programmed. The printer
            // preference is also cleared, so later attempts stop at the printer check below until
            // a printer is configured again.
            if (App.PARAMETROS.INX == 1)
            {
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert("* IMPORTANTE *", "Ainda não existe PARÂMETROS programados. Acesse o menu 'PROGRAMAÇÃO' e 'Altera Parâmetros'", "Entendi").ConfigureAwait(true);
                Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", "");
                return;
            }

            // Reads Preferences directly rather than the NOME_IMPRESSORA_BLUETOOTH field. A name
            // stored after construction is therefore seen here but not by the field test further
            // down.
            if (Preferences.Get("NOME_IMPRESSORA_BLUETOOTH", "") == "")
            {
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert("* IMPORTANTE *", "Ainda não existe Impressora programada. Acesse o menu 'PROGRAMAÇÃO' e 'Configura Impressora'", "Entendi").ConfigureAwait(true);
                IsBusy = false;
                return;
            }

            IAutorizadoRepository _autorizadoRepository = new AutorizadoRepository();
            // The serial number is taken from the current App.AUTORIZADO, and the reloaded record
            // replaces it. The block flag and validity date below are those of the reloaded
            // record. HOJE comes from the repository's PegaHoraLocal rather than DateTime.Now.
            App.AUTORIZADO = await _autorizadoRepository.GetAutorizado(App.AUTORIZADO.SERIAL_APARELHO, false).ConfigureAwait(true); ;
            DateTime HOJE = await _autorizadoRepository.PegaHoraLocal().ConfigureAwait(true);
            IsBusy = false;

            var dias = App.AUTORIZADO.DATA_VALIDADE - HOJE;
            // The (int) cast truncates toward zero. 5.9 days gives 5 and shows the warning; -0.5
            // days gives 0 and only warns; -1.2 days gives -1 and blocks. So blocking starts a
            // full day after DATA_VALIDADE.
            int aaaaaa = (int)dias.TotalDays;
            AVISAR_VENCENDO = false;
            if (aaaaaa < 0)
            {
                // The block is set on the in-memory record only. The next gate reloads
                // App.AUTORIZADO, so the flag lasts until then unless the stored record already
                // holds it.
                App.AUTORIZADO.BLOQUEADO_PAGAMENTO = true;
            }
            else if (aaaaaa <= 5)
            {
                AVISAR_VENCENDO = true;
            }

            // Registration is checked before activation and payment, so an unregistered device
            // sees the registration toast even when it is also inactive or blocked.
            if (Check_Cadastro_cliente() == false)
            {
                var toast = new ToastConfig(MSG_FAZER_CADASTRO);
                toast.Position = ToastPosition.Bottom;
                toast.SetDuration(2500);
                toast.SetBackgroundColor(Color.Red);
                UserDialogs.Instance.Toast(toast);
                return;
            }
            else
            {
                // Inactive devices stop here with MSG_ERRO, and their payment state is not looked
                // at.
                if (App.AUTORIZADO.ATIVO == false)
                {
                    var toastConfig1 = new ToastConfig(MSG_ERRO);
                    toastConfig1.Position = ToastPosition.Bottom;
                    toastConfig1.SetDuration(2500);
                    toastConfig1.SetBackgroundColor(Color.Red);
                    UserDialogs.Instance.Toast(toastConfig1);
                    return;
                }
                else
                {
                    // Resellers (SOU_REVENDA) bypass both the payment block and the expiry
                    // warning.
                    if (App.AUTORIZADO.BLOQUEADO_PAGAMENTO == true && !App.AUTORIZADO.SOU_REVENDA)
                    {
                        var toastConfig2 = new ToastConfig(FALTA_PAGTO);
                        toastConfig2.Position = ToastPosition.Bottom;
                        toastConfig2.SetDuration(2500);
                        toastConfig2.SetBackgroundColor(Color.Red);
                        UserDialogs.Instance.Toast(toastConfig2);

                        // The payment screen opens only when DESBLOQUEADO_PELO_CNPJ equals this
                        // fixed literal; otherwise the toast is all the user gets. GRATUITO 0
                        // selects PagamentoOnLineView, and any other value selects the transparent
                        // variant.
                        if (App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ == "11222333000181")
                        {
                            if (App.AUTORIZADO.GRATUITO == 0)
                            {
                                await _navigation.PushModalAsync(new PagamentoOnLineView()).ConfigureAwait(true);
                            }
                            else
                            {
                                await _navigation.PushModalAsync(new PagamentoOnLineViewTransparente()).ConfigureAwait(true);
                            }
                        }
                        // Blocked devices always return here, whether or not the payment modal was
                        // opened, so the target page is not reached.
                        return;
                    }
                    else
                    {
                        // The warning path opens the same payment modal but does not return. After
                        // the modal push completes, the printer check runs and the entry page is
                        // pushed as well.
                        if ((AVISAR_VENCENDO == true) && !App.AUTORIZADO.SOU_REVENDA)
                        {
                            var toastConfig1 = new ToastConfig(VENCENDO_MENSALIDADE);
                            toastConfig1.Position = ToastPosition.Bottom;
                            toastConfig1.SetDuration(2500);
                            toastConfig1.SetBackgroundColor(Color.Orange);
                            UserDialogs.Instance.Toast(toastConfig1);
                            if (App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ == "11222333000181")
                            {
                                if (App.AUTORIZADO.GRATUITO == 0)
                                {
                                    await _navigation.PushModalAsync(new PagamentoOnLineView()).ConfigureAwait(true);
                                }
                                else
                                {
                                    await _navigation.PushModalAsync(new PagamentoOnLineViewTransparente()).ConfigureAwait(true);
                                }
                            }
                        }
                    }
                }
            }

            // Uses the fields copied at construction, so a printer configured since then is not
            // seen until the view model is rebuilt.
            if (NOME_IMPRESSORA_BLUETOOTH == null || string.IsNullOrEmpty(LINHAS_RODAPE) || (USA_WIFI == true && string.IsNullOrEmpty(IP_WIFI)))
            {
                var toastConfig1 = new ToastConfig("Configurar IMPRESSORA, vá em PROGRAMAÇÃO -> Configura Impressora");
                toastConfig1.Position = ToastPosition.Bottom;
                toastConfig1.SetDuration(2500);
                toastConfig1.SetBackgroundColor(Color.Red);
                UserDialogs.Instance.Toast(toastConfig1);
                return;
            }

            IAtualizandoRepository _atualizandoRepository = new AtualizandoRepository();
            var verao_server = new TAB_VERSOES();
            // GetVersoes yields a TAB_VERSOES row whose VERSAO_INFSE is compared with this build's
            // AppInfo.VersionString.
            verao_server = await _atualizandoRepository.GetVersoes().ConfigureAwait(true);
            // Convert.ToDecimal parses with the current culture and compares versions as decimals.
            // So 2.1 and 2.10 are equal, and 2.9 counts as newer than 2.10. A version string that
            // does not parse as a number throws, and the exception leaves the command.
            decimal dVerSICE = Convert.ToDecimal(AppInfo.VersionString);
            decimal dVerNovoINFSE = Convert.ToDecimal(verao_server.VERSAO_INFSE);
            // The alert is informational only, and navigation to DetalheEntradaView follows it
            // either way.
            if (dVerSICE < dVerNovoINFSE)
            {
                await Application.Current.MainPage.DisplayAlert("Nova Versão", "Existe uma nova versão disponível.\r\nFeche este App.\r\nVá na sua loja de aplicativos e atualize por favor.", "Ok").ConfigureAwait(true);
            }

            await _navigation.PushAsync(new DetalheEntradaView()).ConfigureAwait(true);
        }

        /// <summary>
        /// Runs the same gate sequence as ExecutaEntradaCommand, including the payment modal on the
        /// warning path, but without the version check. On success it pushes ConsultaPatioView. The
        /// two copies are independent, so a gate change in one does not affect the other.
        /// </summary>
        async Task ExecutaConsultaCommand()
        {
            IsBusy = true;

            await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);

            IOperadorRepository _operadorRepository = new OperadorRepository();
            var listaOperadores = await _operadorRepository.GetAllOperador().ConfigureAwait(true);
            if (listaOperadores.Count == 0)
            {
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert("* IMPORTANTE *",
                    "Ainda não tem OPERADOR cadastrado. IMPORTANTE fazer TODOS OS CADASTRAMENTOS, acesse o menu 'PROGRAMAÇÃO'.",
                    "Entendi").ConfigureAwait(true);
                return;
            }

            IClienteRPSRepository _clienteRPSRepository = new ClienteRPSRepository();
            var regClienteRPS = await _clienteRPSRepository.GetClienteRPS().ConfigureAwait(true);
            if (regClienteRPS.IDENTIFICADOR == null)
            {
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert("* IMPORTANTE *",
                    "Ainda não existe seu CADASTRO.\r\nAcesse o menu 'PROGRAMAÇÃO' e 'Cadastra Usuário deste Programa'.\r\nApós o cadastro o App estará LIBERADO.",
                    "Entendi").ConfigureAwait(true);
                return;
            }

            if (App.PARAMETROS.INX == 1)
            {
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert("* IMPORTANTE *", "Ainda não existe PARÂMETROS programados. Acesse o menu 'PROGRAMAÇÃO' e 'Altera Parâmetros'", "Entendi").ConfigureAwait(true);
                Preferences.Set("NOME_IMPRESSORA_BLUETOOTH", "");
                return;
            }

            if (Preferences.Get("NOME_IMPRESSORA_BLUETOOTH", "") == "")
            {
                IsBusy = false;
                await Application.Current.MainPage.DisplayAlert("* IMPORTANTE *", "Ainda não existe Impressora programada. Acesse o menu 'PROGRAMAÇÃO' e 'Configura Impressora'", "Entendi").ConfigureAwait(true);
                IsBusy = false;
                return;
            }

            IAutorizadoRepository _autorizadoRepository = new AutorizadoRepository();
            App.AUTORIZADO = await _autorizadoRepository.GetAutorizado(App.AUTORIZADO.SERIAL_APARELHO, false).ConfigureAwait(true); ;
            DateTime HOJE = await _autorizadoRepository.PegaHoraLocal().ConfigureAwait(true);
            IsBusy = false;

            var dias = App.AUTORIZADO.DATA_VALIDADE - HOJE;
            int aaaaaa = (int)dias.TotalDays;
            AVISAR_VENCENDO = false;
            if (aaaaaa < 0)
            {
                App.AUTORIZADO.BLOQUEADO_PAGAMENTO = true;
            }
            else if (aaaaaa <= 5)
            {
                AVISAR_VENCENDO = true;
            }

            if (Check_Cadastro_cliente() == false)
            {
                var toast = new ToastConfig(MSG_FAZER_CADASTRO);
                toast.Position = ToastPosition.Bottom;
                toast.SetDuration(2500);
                toast.SetBackgroundColor(Color.Red);
                UserDialogs.Instance.Toast(toast);
                return;
            }
            else
            {
                if (App.AUTORIZADO.ATIVO == false)
                {
                    var toastConfig1 = new ToastConfig(MSG_ERRO);
                    toastConfig1.Position = ToastPosition.Bottom;
                    toastConfig1.SetDuration(2500);
                    toastConfig1.SetBackgroundColor(Color.Red);
                    UserDialogs.Instance.Toast(toastConfig1);
                    return;
                }
                else
                {
                    if (App.AUTORIZADO.BLOQUEADO_PAGAMENTO == true && !App.AUTORIZADO.SOU_REVENDA)
                    {
                        var toastConfig2 = new ToastConfig(FALTA_PAGTO);
                        toastConfig2.Position = ToastPosition.Bottom;
                        toastConfig2.SetDuration(2500);
                        toastConfig2.SetBackgroundColor(Color.Red);
                        UserDialogs.Instance.Toast(toastConfig2);

                        if (App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ == "11222333000181")
                        {
                            if (App.AUTORIZADO.GRATUITO == 0)
                            {
                                await _navigation.PushModalAsync(new PagamentoOnLineView()).ConfigureAwait(true);
                            }
                            else
                            {
                                await _navigation.PushModalAsync(new PagamentoOnLineViewTransparente()).ConfigureAwait(true);
                            }
                        }
                        return;
                    }
                    else
                    {
                        if ((AVISAR_VENCENDO == true) && !App.AUTORIZADO.SOU_REVENDA)
                        {
                            var toastConfig1 = new ToastConfig(VENCENDO_MENSALIDADE);
                            toastConfig1.Position = ToastPosition.Bottom;
                            toastConfig1.SetDuration(2500);
                            toastConfig1.SetBackgroundColor(Color.Orange);
                            UserDialogs.Instance.Toast(toastConfig1);
                            if (App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ == "11222333000181")
                            {
                                if (App.AUTORIZADO.GRATUITO == 0)
                                {
                                    await _navigation.PushModalAsync(new PagamentoOnLineView()).ConfigureAwait(true);
                                }
                                else
                                {
                                    await _navigation.PushModalAsync(new PagamentoOnLineViewTransparente()).ConfigureAwait(true);
                                }
                            }
                        }
                    }
                }
            }

            if (NOME_IMPRESSORA_BLUETOOTH == null || string.IsNullOrEmpty(LINHAS_RODAPE) || (USA_WIFI == true && string.IsNullOrEmpty(IP_WIFI)))
            {
                var toastConfig1 = new ToastConfig("Configurar IMPRESSORA, vá em PROGRAMAÇÃO -> Configura Impressora");
                toastConfig1.Position = ToastPosition.Bottom;
                toastConfig1.SetDuration(2500);
                toastConfig1.SetBackgroundColor(Color.Red);
                UserDialogs.Instance.Toast(toastConfig1);
                return;
            }

            await _navigation.PushAsync(new ConsultaPatioView()).ConfigureAwait(true);
        }

        /// <summary>
        /// The reports gate has no operator, client-record, parameter or printer-preference checks.
        /// It refreshes the authorization and day count and requires App.SENHAS. Then it runs the
        /// registration, activation, payment and warning checks and the printer field test. Last
        /// comes the password level from SENHA_RELATORIOS, before Page_Relatorio is pushed.
        /// </summary>
        async Task ExecutaRelatorioCommand()
        {
            IsBusy = true;

            await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);

            IAutorizadoRepository _autorizadoRepository = new AutorizadoRepository();
            App.AUTORIZADO = await _autorizadoRepository.GetAutorizado(App.AUTORIZADO.SERIAL_APARELHO, false).ConfigureAwait(true); ;
            // Same refresh as in the entry gate: the reloaded record replaces App.AUTORIZADO
            // before the day count is taken from it.
            DateTime HOJE = await _autorizadoRepository.PegaHoraLocal().ConfigureAwait(true);
            IsBusy = false;

            var dias = App.AUTORIZADO.DATA_VALIDADE - HOJE;
            int aaaaaa = (int)dias.TotalDays;
            AVISAR_VENCENDO = false;
            if (aaaaaa < 0)
            {
                App.AUTORIZADO.BLOQUEADO_PAGAMENTO = true;
            }
            else if (aaaaaa <= 5)
            {
                AVISAR_VENCENDO = true;
            }

            // A null App.SENHAS stops the command before any other check. The password switch
            // below reads it without a further null test.
            if (App.SENHAS == null)
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "Cadastrar Senhas !!!", "OK").ConfigureAwait(true);
                return;
            }
            else
            {
                if (Check_Cadastro_cliente() == false)
                {
                    var toast = new ToastConfig(MSG_FAZER_CADASTRO);
                    toast.Position = ToastPosition.Bottom;
                    toast.SetDuration(2500);
                    toast.SetBackgroundColor(Color.Red);
                    UserDialogs.Instance.Toast(toast);
                    return;
                }
                else
                {
                    if (App.AUTORIZADO.ATIVO == false)
                    {
                        var toastConfig1 = new ToastConfig(MSG_ERRO);
                        toastConfig1.Position = ToastPosition.Bottom;
                        toastConfig1.SetDuration(2500);
                        toastConfig1.SetBackgroundColor(Color.Red);
                        UserDialogs.Instance.Toast(toastConfig1);
                        return;
                    }
                    else
                    {
                        if (App.AUTORIZADO.BLOQUEADO_PAGAMENTO == true && !App.AUTORIZADO.SOU_REVENDA)
                        {
                            var toastConfig2 = new ToastConfig(FALTA_PAGTO);
                            toastConfig2.Position = ToastPosition.Bottom;
                            toastConfig2.SetDuration(2500);
                            toastConfig2.SetBackgroundColor(Color.Red);
                            UserDialogs.Instance.Toast(toastConfig2);

                            if (App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ == "11222333000181")
                            {
                                if (App.AUTORIZADO.GRATUITO == 0)
                                {
                                    await _navigation.PushModalAsync(new PagamentoOnLineView()).ConfigureAwait(true);
                                }
                                else
                                {
                                    await _navigation.PushModalAsync(new PagamentoOnLineViewTransparente()).ConfigureAwait(true);
                                }
                            }
                            return;
                        }
                        else
                        {
                            if ((AVISAR_VENCENDO == true) && !App.AUTORIZADO.SOU_REVENDA)
                            {
                                var toastConfig1 = new ToastConfig(VENCENDO_MENSALIDADE);
                                toastConfig1.Position = ToastPosition.Bottom;
                                toastConfig1.SetDuration(2500);
                                toastConfig1.SetBackgroundColor(Color.Orange);
                                UserDialogs.Instance.Toast(toastConfig1);
                                if (App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ == "11222333000181")
                                {
                                    if (App.AUTORIZADO.GRATUITO == 0)
                                    {
                                        await _navigation.PushModalAsync(new PagamentoOnLineView()).ConfigureAwait(true);
                                    }
                                    else
                                    {
                                        await _navigation.PushModalAsync(new PagamentoOnLineViewTransparente()).ConfigureAwait(true);
                                    }
                                }
                            }
                        }

                    }
                }
            }
            // Same printer-field test as the other gates. It runs after the payment checks, so a
            // blocked device never reaches it.
            if (NOME_IMPRESSORA_BLUETOOTH == null || string.IsNullOrEmpty(LINHAS_RODAPE) || (USA_WIFI == true && string.IsNullOrEmpty(IP_WIFI)))
            {
                var toastConfig1 = new ToastConfig("Configurar IMPRESSORA, vá em PROGRAMAÇÃO -> Configura Impressora");
                toastConfig1.Position = ToastPosition.Bottom;
                toastConfig1.SetDuration(2500);
                toastConfig1.SetBackgroundColor(Color.Red);
                UserDialogs.Instance.Toast(toastConfig1);
                return;
            }

            // SENHA_RELATORIOS 0 skips the prompt; 1 asks for a supervisor password and 2 for the
            // master one. Any other value shows the dialog with an empty title and then returns at
            // the default case without a message.
            if (App.SENHAS.SENHA_RELATORIOS != 0)
            {
                string titu_msg = string.Empty;
                switch (App.SENHAS.SENHA_RELATORIOS)
                {
                    case 1:
                        titu_msg = "Digite a Senha de Supervisor";
                        break;
                    case 2:
                        titu_msg = "Digite a Senha Mestre";
                        break;
                }

                // The dialog can be cancelled. A null result ends the command with no page and no
                // message.
                string senha = await ((IInputAlertDialogService)new InputAlertDialogService()).OpenCancellableTextInputAlertDialog(titu_msg, "Digite a Senha..", "OK", "Cancelar", "Ops! É necessário uma SENHA !").ConfigureAwait(true);
                if (senha != null)
                {
                    Boolean Senha_Ok = false;
                    switch (App.SENHAS.SENHA_RELATORIOS)
                    {
                        case 1:
                            // Level 1 accepts any of the six supervisor passwords or the master
                            // password, and level 2 accepts only the master. The comparison is
                            // exact, case-sensitive string equality.
                            if (senha == App.SENHAS.SENHA_SUPERVISOR_1 || senha == App.SENHAS.SENHA_SUPERVISOR_2
                               || senha == App.SENHAS.SENHA_SUPERVISOR_3 || senha == App.SENHAS.SENHA_SUPERVISOR_4
                               || senha == App.SENHAS.SENHA_SUPERVISOR_5 || senha == App.SENHAS.SENHA_SUPERVISOR_6
                               || senha == App.SENHAS.SENHA_MESTRE)
                            {
                                Senha_Ok = true;
                            }
                            break;
                        case 2:
                            if (senha == App.SENHAS.SENHA_MESTRE)
                            {
                                Senha_Ok = true;
                            }
                            break;
                        default:
                            return;
                    }
                    if (Senha_Ok == true)
                    {
                        await _navigation.PushAsync(new Page_Relatorio()).ConfigureAwait(true);
                    }
                    else
                    {
                        // A wrong password shows an alert and leaves the user on the menu, with no
                        // second attempt inside this call.
                        await Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                    }
                }
            }
            else
            {
                await _navigation.PushAsync(new Page_Relatorio()).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Same gate and password flow as ExecutaRelatorioCommand, except that the level comes from
        /// SENHA_TECLA_RECEBE and success pushes Page_Recebimentos.
        /// </summary>
        async Task ExecutaRecebimentosCommand()
        {
            IsBusy = true;
            await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);
            IAutorizadoRepository _autorizadoRepository = new AutorizadoRepository();
            App.AUTORIZADO = await _autorizadoRepository.GetAutorizado(App.AUTORIZADO.SERIAL_APARELHO, false).ConfigureAwait(true); ;
            DateTime HOJE = await _autorizadoRepository.PegaHoraLocal().ConfigureAwait(true);
            IsBusy = false;

            var dias = App.AUTORIZADO.DATA_VALIDADE - HOJE;
            int aaaaaa = (int)dias.TotalDays;
            AVISAR_VENCENDO = false;
            if (aaaaaa < 0)
            {
                App.AUTORIZADO.BLOQUEADO_PAGAMENTO = true;
            }
            else if (aaaaaa <= 5)
            {
                AVISAR_VENCENDO = true;
            }

            if (App.SENHAS == null)
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "Cadastrar Senhas !!!", "OK").ConfigureAwait(true);
                return;
            }
            else
            {
                if (Check_Cadastro_cliente() == false)
                {
                    var toast = new ToastConfig(MSG_FAZER_CADASTRO);
                    toast.Position = ToastPosition.Bottom;
                    toast.SetDuration(2500);
                    toast.SetBackgroundColor(Color.Red);
                    UserDialogs.Instance.Toast(toast);
                    return;
                }
                else
                {
                    if (App.AUTORIZADO.ATIVO == false)
                    {
                        var toastConfig1 = new ToastConfig(MSG_ERRO);
                        toastConfig1.Position = ToastPosition.Bottom;
                        toastConfig1.SetDuration(2500);
                        toastConfig1.SetBackgroundColor(Color.Red);
                        UserDialogs.Instance.Toast(toastConfig1);
                        return;
                    }
                    else
                    {
                        if (App.AUTORIZADO.BLOQUEADO_PAGAMENTO == true && !App.AUTORIZADO.SOU_REVENDA)
                        {
                            var toastConfig2 = new ToastConfig(FALTA_PAGTO);
                            toastConfig2.Position = ToastPosition.Bottom;
                            toastConfig2.SetDuration(2500);
                            toastConfig2.SetBackgroundColor(Color.Red);
                            UserDialogs.Instance.Toast(toastConfig2);

                            if (App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ == "11222333000181")
                            {
                                if (App.AUTORIZADO.GRATUITO == 0)
                                {
                                    await _navigation.PushModalAsync(new PagamentoOnLineView()).ConfigureAwait(true);
                                }
                                else
                                {
                                    await _navigation.PushModalAsync(new PagamentoOnLineViewTransparente()).ConfigureAwait(true);
                                }
                            }
                            return;
                        }
                        else
                        {
                            if ((AVISAR_VENCENDO == true) && !App.AUTORIZADO.SOU_REVENDA)
                            {
                                var toastConfig1 = new ToastConfig(VENCENDO_MENSALIDADE);
                                toastConfig1.Position = ToastPosition.Bottom;
                                toastConfig1.SetDuration(2500);
                                toastConfig1.SetBackgroundColor(Color.Orange);
                                UserDialogs.Instance.Toast(toastConfig1);
                                if (App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ == "11222333000181")
                                {
                                    if (App.AUTORIZADO.GRATUITO == 0)
                                    {
                                        await _navigation.PushModalAsync(new PagamentoOnLineView()).ConfigureAwait(true);
                                    }
                                    else
                                    {
                                        await _navigation.PushModalAsync(new PagamentoOnLineViewTransparente()).ConfigureAwait(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (NOME_IMPRESSORA_BLUETOOTH == null || string.IsNullOrEmpty(LINHAS_RODAPE) || (USA_WIFI == true && string.IsNullOrEmpty(IP_WIFI)))
            {
                var toastConfig1 = new ToastConfig("Configurar IMPRESSORA, vá em PROGRAMAÇÃO -> Configura Impressora");
                toastConfig1.Position = ToastPosition.Bottom;
                toastConfig1.SetDuration(2500);
                toastConfig1.SetBackgroundColor(Color.Red);
                UserDialogs.Instance.Toast(toastConfig1);
                return;
            }

            // Level 0 opens Page_Recebimentos without a prompt. Levels 1 and 2 behave as in the
            // reports command, and any other value returns after the dialog.
            if (App.SENHAS.SENHA_TECLA_RECEBE != 0)
            {
                string titu_msg = string.Empty;
                switch (App.SENHAS.SENHA_TECLA_RECEBE)
                {
                    case 1:
                        titu_msg = "Digite a Senha de Supervisor";
                        break;
                    case 2:
                        titu_msg = "Digite a Senha Mestre";
                        break;
                }

                string senha = await ((IInputAlertDialogService)new InputAlertDialogService()).OpenCancellableTextInputAlertDialog(titu_msg, "Digite a Senha..", "OK", "Cancelar", "Ops! É necessário uma SENHA !").ConfigureAwait(true);
                if (senha != null)
                {
                    Boolean Senha_Ok = false;
                    switch (App.SENHAS.SENHA_TECLA_RECEBE)
                    {
                        case 1:
                            if (senha == App.SENHAS.SENHA_SUPERVISOR_1 || senha == App.SENHAS.SENHA_SUPERVISOR_2
                               || senha == App.SENHAS.SENHA_SUPERVISOR_3 || senha == App.SENHAS.SENHA_SUPERVISOR_4
                               || senha == App.SENHAS.SENHA_SUPERVISOR_5 || senha == App.SENHAS.SENHA_SUPERVISOR_6
                               || senha == App.SENHAS.SENHA_MESTRE)
                            {
                                Senha_Ok = true;
                            }
                            break;
                        case 2:
                            if (senha == App.SENHAS.SENHA_MESTRE)
                            {
                                Senha_Ok = true;
                            }
                            break;
                        default:
                            return;
                    }
                    if (Senha_Ok == true)
                    {
                        await _navigation.PushAsync(new Page_Recebimentos()).ConfigureAwait(true);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                    }
                }
            }
            else
            {
                await _navigation.PushAsync(new Page_Recebimentos()).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Same flow as ExecutaRecebimentosCommand, with the level taken from SENHA_TECLA_PAG and
        /// PagamentosView as the target page.
        /// </summary>
        async Task ExecutaPagamentosCommand()
        {
            IsBusy = true;
            await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);
            IAutorizadoRepository _autorizadoRepository = new AutorizadoRepository();
            App.AUTORIZADO = await _autorizadoRepository.GetAutorizado(App.AUTORIZADO.SERIAL_APARELHO, false).ConfigureAwait(true); ;
            DateTime HOJE = await _autorizadoRepository.PegaHoraLocal().ConfigureAwait(true);
            IsBusy = false;

            var dias = App.AUTORIZADO.DATA_VALIDADE - HOJE;
            int aaaaaa = (int)dias.TotalDays;
            AVISAR_VENCENDO = false;
            if (aaaaaa < 0)
            {
                App.AUTORIZADO.BLOQUEADO_PAGAMENTO = true;
            }
            else if (aaaaaa <= 5)
            {
                AVISAR_VENCENDO = true;
            }

            if (App.SENHAS == null)
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "Cadastrar Senhas !!!", "OK").ConfigureAwait(true);
                return;
            }
            else
            {
                if (Check_Cadastro_cliente() == false)
                {
                    var toast = new ToastConfig(MSG_FAZER_CADASTRO);
                    toast.Position = ToastPosition.Bottom;
                    toast.SetDuration(2500);
                    toast.SetBackgroundColor(Color.Red);
                    UserDialogs.Instance.Toast(toast);
                    return;
                }
                else
                {
                    if (App.AUTORIZADO.ATIVO == false)
                    {
                        var toastConfig1 = new ToastConfig(MSG_ERRO);
                        toastConfig1.Position = ToastPosition.Bottom;
                        toastConfig1.SetDuration(2500);
                        toastConfig1.SetBackgroundColor(Color.Red);
                        UserDialogs.Instance.Toast(toastConfig1);
                        return;
                    }
                    else
                    {
                        if (App.AUTORIZADO.BLOQUEADO_PAGAMENTO == true && !App.AUTORIZADO.SOU_REVENDA)
                        {
                            var toastConfig2 = new ToastConfig(FALTA_PAGTO);
                            toastConfig2.Position = ToastPosition.Bottom;
                            toastConfig2.SetDuration(2500);
                            toastConfig2.SetBackgroundColor(Color.Red);
                            UserDialogs.Instance.Toast(toastConfig2);

                            if (App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ == "11222333000181")
                            {
                                if (App.AUTORIZADO.GRATUITO == 0)
                                {
                                    await _navigation.PushModalAsync(new PagamentoOnLineView()).ConfigureAwait(true);
                                }
                                else
                                {
                                    await _navigation.PushModalAsync(new PagamentoOnLineViewTransparente()).ConfigureAwait(true);
                                }
                            }
                            return;
                        }
                        else
                        {
                            if ((AVISAR_VENCENDO == true) && !App.AUTORIZADO.SOU_REVENDA)
                            {
                                var toastConfig1 = new ToastConfig(VENCENDO_MENSALIDADE);
                                toastConfig1.Position = ToastPosition.Bottom;
                                toastConfig1.SetDuration(2500);
                                toastConfig1.SetBackgroundColor(Color.Orange);
                                UserDialogs.Instance.Toast(toastConfig1);
                                if (App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ == "11222333000181")
                                {
                                    if (App.AUTORIZADO.GRATUITO == 0)
                                    {
                                        await _navigation.PushModalAsync(new PagamentoOnLineView()).ConfigureAwait(true);
                                    }
                                    else
                                    {
                                        await _navigation.PushModalAsync(new PagamentoOnLineViewTransparente()).ConfigureAwait(true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (NOME_IMPRESSORA_BLUETOOTH == null || string.IsNullOrEmpty(LINHAS_RODAPE) || (USA_WIFI == true && string.IsNullOrEmpty(IP_WIFI)))
            {
                var toastConfig1 = new ToastConfig("Configurar IMPRESSORA, vá em PROGRAMAÇÃO -> Configura Impressora");
                toastConfig1.Position = ToastPosition.Bottom;
                toastConfig1.SetDuration(2500);
                toastConfig1.SetBackgroundColor(Color.Red);
                UserDialogs.Instance.Toast(toastConfig1);
                return;
            }

            // Level 0 pushes PagamentosView directly. Levels 1 and 2 need the matching password.
            if (App.SENHAS.SENHA_TECLA_PAG != 0)
            {
                string titu_msg = string.Empty;
                switch (App.SENHAS.SENHA_TECLA_PAG)
                {
                    case 1:
                        titu_msg = "Digite a Senha de Supervisor";
                        break;
                    case 2:
                        titu_msg = "Digite a Senha Mestre";
                        break;
                }

                string senha = await ((IInputAlertDialogService)new InputAlertDialogService()).OpenCancellableTextInputAlertDialog(titu_msg, "Digite a Senha..", "OK", "Cancelar", "Ops! É necessário uma SENHA !").ConfigureAwait(true);
                if (senha != null)
                {
                    Boolean Senha_Ok = false;
                    switch (App.SENHAS.SENHA_TECLA_PAG)
                    {
                        case 1:
                            if (senha == App.SENHAS.SENHA_SUPERVISOR_1 || senha == App.SENHAS.SENHA_SUPERVISOR_2
                               || senha == App.SENHAS.SENHA_SUPERVISOR_3 || senha == App.SENHAS.SENHA_SUPERVISOR_4
                               || senha == App.SENHAS.SENHA_SUPERVISOR_5 || senha == App.SENHAS.SENHA_SUPERVISOR_6
                               || senha == App.SENHAS.SENHA_MESTRE)
                            {
                                Senha_Ok = true;
                            }
                            break;
                        case 2:
                            if (senha == App.SENHAS.SENHA_MESTRE)
                            {
                                Senha_Ok = true;
                            }
                            break;
                        default:
                            return;
                    }
                    if (Senha_Ok == true)
                    {
                        await _navigation.PushAsync(new PagamentosView()).ConfigureAwait(true);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                    }
                }
            }
            else
            {
                await _navigation.PushAsync(new PagamentosView()).ConfigureAwait(true);

            }
        }

        /// <summary>
        /// The settings gate refreshes the authorization and day count but skips the registration,
        /// activation, payment and printer checks. A blocked or unregistered device can therefore
        /// still reach Page_Programacao, which the other gates' messages point to. Only the
        /// password level in SENHA_TECLA_PROG applies.
        /// </summary>
        async Task ExecutaProgramacaoCommand()
        {
            IsBusy = true;
            await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);
            IAutorizadoRepository _autorizadoRepository = new AutorizadoRepository();
            App.AUTORIZADO = await _autorizadoRepository.GetAutorizado(App.AUTORIZADO.SERIAL_APARELHO, false).ConfigureAwait(true); ;
            DateTime HOJE = await _autorizadoRepository.PegaHoraLocal().ConfigureAwait(true);
            IsBusy = false;

            var dias = App.AUTORIZADO.DATA_VALIDADE - HOJE;
            int aaaaaa = (int)dias.TotalDays;
            AVISAR_VENCENDO = false;
            if (aaaaaa < 0)
            {
                // For an expired reseller the block is set here too, before the extension below
                // moves the validity date forward.
                App.AUTORIZADO.BLOQUEADO_PAGAMENTO = true;
            }
            else if (aaaaaa <= 5)
            {
                AVISAR_VENCENDO = true;
            }

            // An expired reseller gets DATA_VALIDADE moved to one month after HOJE and saved. The
            // record returned by UpdateAutorizado then replaces App.AUTORIZADO. AddMonths clamps
            // to the last day of the month, so the 31st plus one month in a 30-day month lands on
            // the 30th.
            if ((aaaaaa < 0) && App.AUTORIZADO.SOU_REVENDA)
            {
                App.AUTORIZADO.DATA_VALIDADE = HOJE.AddMonths(1);
                App.AUTORIZADO = await _autorizadoRepository.UpdateAutorizado(App.AUTORIZADO).ConfigureAwait(true);
            }

            // The reseller extension above runs before this check, so it is saved even when no
            // passwords are registered.
            if (App.SENHAS == null)
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "Cadastrar Senhas !!!", "OK").ConfigureAwait(true);
                return;
            }
            // Same level rules as the other password prompts: 0 goes straight in, 1 accepts a
            // supervisor or the master password, 2 accepts only the master, and any other value
            // returns after the dialog.
            if (App.SENHAS.SENHA_TECLA_PROG != 0)
            {
                string titu_msg = string.Empty;
                switch (App.SENHAS.SENHA_TECLA_PROG)
                {
                    case 1:
                        titu_msg = "Digite a Senha de Supervisor";
                        break;
                    case 2:
                        titu_msg = "Digite a Senha Mestre";
                        break;
                }

                string senha = await ((IInputAlertDialogService)new InputAlertDialogService()).OpenCancellableTextInputAlertDialog(titu_msg, "Digite a Senha..", "OK", "Cancelar", "Ops! É necessário uma SENHA !").ConfigureAwait(true);
                if (senha != null)
                {
                    Boolean Senha_Ok = false;
                    switch (App.SENHAS.SENHA_TECLA_PROG)
                    {
                        case 1:
                            if (senha == App.SENHAS.SENHA_SUPERVISOR_1 || senha == App.SENHAS.SENHA_SUPERVISOR_2
                               || senha == App.SENHAS.SENHA_SUPERVISOR_3 || senha == App.SENHAS.SENHA_SUPERVISOR_4
                               || senha == App.SENHAS.SENHA_SUPERVISOR_5 || senha == App.SENHAS.SENHA_SUPERVISOR_6
                               || senha == App.SENHAS.SENHA_MESTRE)
                            {
                                Senha_Ok = true;
                            }
                            break;
                        case 2:
                            if (senha == App.SENHAS.SENHA_MESTRE)
                            {
                                Senha_Ok = true;
                            }
                            break;
                        default:
                            return;
                    }
                    if (Senha_Ok == true)
                    {
                        await _navigation.PushAsync(new Page_Programacao()).ConfigureAwait(true);
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Erro !", "Senha INVÁLIDA !!!", "OK").ConfigureAwait(true);
                    }
                }

            }
            else
            {
                await _navigation.PushAsync(new Page_Programacao()).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Help is reachable without any gate or password.
        /// </summary>
        async Task Executatool_ajudaCommand()
        {
            await _navigation.PushAsync(new AjudaView()).ConfigureAwait(true);
        }

        /// <summary>
        /// Confirming ends the process at once. This method saves and closes nothing first.
        /// </summary>
        async Task ExecutaToolbarItemCommand()
        {
            if (await Application.Current.MainPage.DisplayAlert("Fechar!!", "Deseja sair do Programa ?", "Sim", "Não").ConfigureAwait(true))
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// Opens the product's updates page in the system browser. The command does not wait for
        /// the browser call to finish.
        /// </summary>
        async Task ExecutaNossoSiteCommand()
        {
            Browser.OpenAsync("https://site-produto.example/atualizacoesApp_infse.html");

        }

        /// <summary>
        /// Runs at construction and from its command. It first shows a pending server message from
        /// App.AUTORIZADO once. Then, on the first run of a new day, it asks the cloud for today's
        /// cash registers to see whether an earlier day is still open.
        /// </summary>
        async Task ChecaMovimentoAbertoExecuteCommand()
        {
            // The message is cleared in memory and persisted after the alert is dismissed, so it
            // is shown only once. If the update throws, the exception leaves the method before the
            // daily check.
            if (!String.IsNullOrEmpty(App.AUTORIZADO.MENSAGEM_LORDAFEN))
            {
                await Application.Current.MainPage.DisplayAlert("* Aviso *",
              App.AUTORIZADO.MENSAGEM_LORDAFEN, "Entendi").ConfigureAwait(true);
                IAutorizadoRepository _autorizadoRepository = new AutorizadoRepository();
                App.AUTORIZADO.MENSAGEM_LORDAFEN = string.Empty;
                await _autorizadoRepository.UpdateMensagemLordafenAutorizado(App.AUTORIZADO).ConfigureAwait(true);
            }

            ///      verificando se o celular já trabalhou hoje
            if (App.EXTRAS.DIA_MOVIMENTO != DateTime.Now.Day)
            {
                // DIA_MOVIMENTO holds only a day of the month, so the check compares values from 1
                // to 31. A stored 5 and today being the 5th of the following month count as the
                // same day, and the cloud request is skipped.
                IsBusy = true; LoadingMessage = "Aguarde...";
                // The try has no catch. Failures in the delay, DatabaseHelper, HTTP or JSON steps
                // propagate to the caller after the finally clears the busy overlay.
                try
                {
                    await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);
                    DatabaseHelper database_Helper = new DatabaseHelper();
                    await database_Helper.Verifica_Atualizando_Servidor().ConfigureAwait(true);

                    // Built after the DatabaseHelper step, with the same concatenation rule as the
                    // deletion endpoint.
                    var URL_Nuvem = aldeVio.Helpers.Nuvem.Url("http://servidor-nuvem.example/") + "ListaCaixa";

                    // Asks ListaCaixa with program code 1 for the currently selected store. Start
                    // and end are both today's midnight from DateTime.Now.Date, and only
                    // IDENTIFICADOR carries the CPF/CNPJ here.
                    var asd = new PEDE_REL_CAIXA();
                    asd.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
                    asd.NUMERO_LOJA = App.LOJA_SELECIONADA;
                    asd.COD_PROG = 1;

                    asd.DIA_PER = 0;
                    asd.EXECUTAR_FECHAMENTO = 0;
                    asd.DATA_INICIO = DateTime.Now.Date;
                    asd.DATA_FINAL = DateTime.Now.Date;

                    var http = new HttpClient();
                    var listaCaixa = new List<TAB_CAIXA>();
                    var json = new StringContent(JsonConvert.SerializeObject(asd, Formatting.Indented, new JsonSerializerSettings { DateTimeZoneHandling = DateTimeZoneHandling.Unspecified }), System.Text.Encoding.UTF8, "application/json");
                    var response = await http.PostAsync(URL_Nuvem, json).ConfigureAwait(true);
                    if (response.IsSuccessStatusCode)
                    {
                        var contentJson = response.Content.ReadAsStringAsync().Result;
                        listaCaixa = JsonConvert.DeserializeObject<List<TAB_CAIXA>>(contentJson);

                        // A non-empty list shows the closing reminder when any register's
                        // DATA_MOVIMENTO day differs from the stored DIA_MOVIMENTO. If all of them
                        // match, nothing is written, so the cloud is queried again on the next
                        // call.
                        if (listaCaixa.Count > 0)
                        {
                            Boolean pede_fechamento_caixa_anterior = false;
                            foreach (TAB_CAIXA reg in listaCaixa)
                            {
                                // Only the day of the month is compared, and the first mismatch is
                                // enough to request closing.
                                if (reg.DATA_MOVIMENTO.Day != App.EXTRAS.DIA_MOVIMENTO)
                                {
                                    pede_fechamento_caixa_anterior = true;
                                    break;
                                }
                            }
                            if (pede_fechamento_caixa_anterior)
                            {
                                var toast = new ToastConfig("Existe Movimento em aberto. Favor fazer FECHAMENTO. Vá em 'Relatórios e Zeramentos'");
                                toast.Position = ToastPosition.Bottom;
                                toast.SetDuration(2500);
                                toast.SetBackgroundColor(Color.Orange);
                                UserDialogs.Instance.Toast(toast);
                            }
                        }
                        else
                        {
                            // An empty list means no register to close. Today's day is written
                            // both to the stored extras row and to App.EXTRAS, so later calls on
                            // the same day skip the cloud request.
                            IExtrasRepository _extrasRepositoy = new ExtrasRepository();
                            var extras = await _extrasRepositoy.GetAllExtra().ConfigureAwait(true);
                            extras.DIA_MOVIMENTO = DateTime.Now.Day;
                            App.EXTRAS.DIA_MOVIMENTO = DateTime.Now.Day;
                            await _extrasRepositoy.UpdateExtra(extras).ConfigureAwait(true);
                            _extrasRepositoy = null;
                        }
                    }
                    else
                    {
                        // A non-success body is read and dropped. The check ends without a message
                        // and runs again on the next call.
                        var contentJson = await response.Content.ReadAsStringAsync().ConfigureAwait(true);
                    }

                }
                finally
                {
                    // Clears the overlay whether the request succeeded, failed or threw.
                    IsBusy = false;
                    LoadingMessage = "";
                }
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// Callers usually set it together with IsBusy.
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

        /// <summary>
        /// Raised on every set. It is turned on at the start of most commands and cleared before
        /// their alerts and navigation.
        /// </summary>
        public bool IsBusy
        {
            get { return isbusy; }
            set
            {
                isbusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName would supply the name automatically, but the setters pass it
        /// explicitly. With no subscriber, the null-conditional call does nothing.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


    }
}
