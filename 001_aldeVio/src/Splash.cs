/*
 * Runs the app's startup sequence on a splash page before handing over to the login screen. The
 * constructor records the installed version and shows it on the page. OnAppearing then checks for
 * internet, identifies the device by a stored or platform serial, and fetches its authorization
 * record from the repository. When the device has no stored client CPF/CNPJ or no record, the user
 * is taken through registration prompts that insert or update that record. The code then loads or
 * creates default password, message, parameter, extras and sequence settings into static App
 * fields, loads the printer, and pushes LoginView. Several failure paths end the whole process
 * with Process.Kill instead of returning.
 */
using Acr.UserDialogs;
using aldeVio.Models;
using aldeVio.PedeSenha;
using aldeVio.Services.Autorizado;
using aldeVio.Services.Extras;
using aldeVio.Services.Mensagens;
using aldeVio.Services.Parametros;
using aldeVio.Services.Senhas;
using aldeVio.Services.Sequencial;
using aldeVio.Utils;
using aldeVio.Views.Ajuda;
using aldeVio.Views.Login;
using Plugin.DeviceInfo;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Splash : ContentPage
    {
        /// <summary>
        /// Builds the page and publishes the running version through the static App.VERSAO so other
        /// screens can read it.
        /// </summary>
        public Splash()
        {
            // Hides the navigation bar, so the splash shows without a title bar even though it is
            // pushed inside a NavigationPage.
            this.SetValue(NavigationPage.HasNavigationBarProperty, false);
            this.InitializeComponent();
            this.BindingContext = this;
            // Track must run before any VersionTracking property is read, because it records this
            // launch that the flags and histories below are based on.
            VersionTracking.Track();
            bool isFirstLaunchEver = VersionTracking.IsFirstLaunchEver;
            bool launchForCurrentVersion = VersionTracking.IsFirstLaunchForCurrentVersion;
            bool launchForCurrentBuild = VersionTracking.IsFirstLaunchForCurrentBuild;
            string currentVersion = VersionTracking.CurrentVersion;
            string currentBuild = VersionTracking.CurrentBuild;
            string previousVersion = VersionTracking.PreviousVersion;
            string previousBuild = VersionTracking.PreviousBuild;
            string firstInstalledVersion = VersionTracking.FirstInstalledVersion;
            string firstInstalledBuild = VersionTracking.FirstInstalledBuild;
            string versionHistory = string.Join(",", VersionTracking.VersionHistory);
            string buildHistory = string.Join(",", VersionTracking.BuildHistory);
            App.VERSAO = currentVersion;
            // Appends the version to whatever text the XAML label already holds, so the label
            // reads as a prefix followed by the version.
            this.VER.Text = this.VER.Text + App.VERSAO;
        }

        /// <summary>
        /// Being async void, this override is not awaited by the framework; each step below runs in
        /// order only because of the awaits inside it.
        /// </summary>
        protected override async void OnAppearing()
        {
            InputAlertDialogService inputAlert = new InputAlertDialogService();

            base.OnAppearing();
            // OnAppearing fires again whenever this page becomes visible. The flag makes the
            // startup flow run only once per process, except after the help view, which clears it
            // so the first-run question is asked again on the way back.
            if (App.EVITA_ABRIR_SPLASH_2X == false)
            {
                App.EVITA_ABRIR_SPLASH_2X = true;
                // Startup needs the cloud lookup below, so any network state other than full
                // Internet access shows an alert and ends the process.
                NetworkAccess currentStatus = Connectivity.NetworkAccess;
                int num;
                if (currentStatus != NetworkAccess.Internet)
                {
                    await Application.Current.MainPage.DisplayAlert("ATENÇÃO", "SEM INTERNET, VERIFIQUE E TENTE NOVAMENTE...", "OK");
                    Process.GetCurrentProcess().Kill();
                }
                //LOE SERIAL DE APARELHO
                App.AUTORIZADO.SERIAL_APARELHO = Preferences.Get("SERIAL_APARELHO", "");

                //LOE CNPJ DO CLIENTE
                App.AUTORIZADO.CPF_CNPJ = Preferences.Get("CPF_CNPJ_CLIENTE", string.Empty);

                //SE NAO ESTIVER DEFINIDO, APARELHO PEGA O SERIAL AUTOMATICAMENTE
                if (string.IsNullOrWhiteSpace(App.AUTORIZADO.SERIAL_APARELHO))
                {
                    // The first launch takes the platform device Id as the serial and persists it,
                    // so later launches read the same value from preferences instead of asking the
                    // platform again.
                    App.AUTORIZADO.SERIAL_APARELHO = CrossDeviceInfo.Current.Id;
                    Preferences.Set("SERIAL_APARELHO", App.AUTORIZADO.SERIAL_APARELHO);
                }

                //LOE A LOJA CASCASTRADA PARA O APARELHO
                App.AUTORIZADO.NUMERO_LOJA = Preferences.Get("NUMERO_LOJA", 0);

                //LOE A LOJA SELECIONADA
                App.AUTORIZADO.LOJA_SELECIONADA = Preferences.Get("NUMERO_LOJA", App.AUTORIZADO.NUMERO_LOJA);

                //PEGA AUTORIZADO
                IAutorizadoRepository _autorizadoRepository = new AutorizadoRepository();
                // A new empty record is created first so that LIST_AUT is never null; a serial
                // that is not registered is detected later by its CPF_CNPJ being null.
                TAB_AUTORIZADO LIST_AUT = new TAB_AUTORIZADO();
                try
                {
                    // Any exception from the lookup is treated as having no cloud access: the user
                    // is told and the process is ended, so the code after the catch never runs
                    // with a failed lookup.
                    LIST_AUT = (await _autorizadoRepository.GetAutorizado(App.AUTORIZADO.SERIAL_APARELHO, false).ConfigureAwait(true));
                }
                catch
                {
                    await Application.Current.MainPage.DisplayAlert("ATENÇÃO", "SEM ACESSO À NUVEM, VERIFIQUE SUA INTERNET, tentar novamente quando conexão voltar...", "OK").ConfigureAwait(true);
                    Process.GetCurrentProcess().Kill();
                }

                //PEGA CPF SE JÁ TIVER
                App.AUTORIZADO.CPF_CNPJ = Preferences.Get("CPF_CNPJ_CLIENTE", string.Empty);

                //SE CNPJ VAZIO OU SERIAL NAO CADASTRADO PROCURA ATIVAÇÃO
                if (string.IsNullOrWhiteSpace(App.AUTORIZADO.CPF_CNPJ) || LIST_AUT.CPF_CNPJ == null)
                {
                    bool asynctrue = await Application.Current.MainPage.DisplayAlert("Ajuda..", "Deseja ver vídeo de como Iniciar este programa ?", "Sim", "Não").ConfigureAwait(true);
                    if (asynctrue)
                    {
                        await Application.Current.MainPage.DisplayAlert("Informação...", "Toque em 'Primeiros Passos', depois de ver o vídeo, toque em 'voltar' e responda 'não' e siga os passos.", "Ok").ConfigureAwait(true);
                        // Opening help clears the flag and returns, so when the user navigates
                        // back this page appears again and the whole startup flow restarts from
                        // the internet check.
                        await this.Navigation.PushAsync(new AjudaView(), true).ConfigureAwait(true);
                        App.EVITA_ABRIR_SPLASH_2X = false;
                        return;
                    }
                    //INICIO DA GRAVACAO DE CLIENTE
                    while (true)
                    {
                        // The prompt cannot be cancelled, so the loop ends only by a successful
                        // registration (break) or by ending the process.
                        PromptResult promptResult2 = await UserDialogs.Instance.PromptAsync(new PromptConfig()
                        {
                            Title = "Digite o CNPJ para Cadastro inicial",
                            Message = "",
                            IsCancellable = false,
                            InputType = InputType.Number,
                            OnTextChanged = (args) => { args.Value = args.Value.ToUpper(); }
                        }, default(System.Threading.CancellationToken?)).ConfigureAwait(true);
                        App.AUTORIZADO.CPF_CNPJ = promptResult2.Text;
                        // A null Text asks whether to retry; answering no ends the process, and
                        // yes repeats the CNPJ prompt.
                        if (App.AUTORIZADO.CPF_CNPJ == null)
                        {
                            num = await Application.Current.MainPage.DisplayAlert("Erro !!", "CNPJ NÃO INFORMADO !!! Tentar de novo ?", "Sim", "Não").ConfigureAwait(true) ? 1 : 0;
                            if (num == 0)
                            {
                                Process.GetCurrentProcess().Kill();
                            }
                            continue;
                        }
                        // The entered value must pass Valida.valida_CPF_CNPJ; an invalid one
                        // offers a retry or ends the process.
                        if (!Valida.valida_CPF_CNPJ(App.AUTORIZADO.CPF_CNPJ))
                        {
                            num = await Application.Current.MainPage.DisplayAlert("Erro !!", "CNPJ INVÁLIDO !!! Tentar de novo ?", "Sim", "Não").ConfigureAwait(true) ? 1 : 0;
                            if (num != 0)
                            {
                                continue;
                            }
                            Process.GetCurrentProcess().Kill();
                        }
                        else
                        {
                            int num3;
                            // Loops until the store number is between 1 and 9 by these checks:
                            // "abc" fails TryParse and gives 0, so it repeats; "12" is over 9 and
                            // repeats; "4" is accepted.
                            do
                            {
                                num = 0;
                                PromptResult promptResult3 = await UserDialogs.Instance.PromptAsync(new PromptConfig()
                                {
                                    Title = "Número desta Loja (1 a 9)",
                                    Message = "",
                                    IsCancellable = false,
                                    InputType = InputType.Number,
                                    OnTextChanged = (args) => { args.Value = args.Value.ToUpper(); }
                                }, default(System.Threading.CancellationToken?)).ConfigureAwait(true);
                                int.TryParse(promptResult3.Text, out num);
                                App.AUTORIZADO.NUMERO_LOJA = num;
                                num3 = App.AUTORIZADO.NUMERO_LOJA;
                            }
                            while (num3 == 0 || App.AUTORIZADO.NUMERO_LOJA > 9);
                            // Both the device's store and the selected store are saved as the
                            // entered number, so a new device starts out viewing its own store.
                            Preferences.Set("NUMERO_LOJA", App.AUTORIZADO.NUMERO_LOJA);
                            Preferences.Set("LOJA_SELECIONADA", App.AUTORIZADO.NUMERO_LOJA);
                            string promptResult4;
                            // The store name is asked again until it is not empty.
                            do
                            {
                                PromptResult promptResult = await UserDialogs.Instance.PromptAsync(new PromptConfig()
                                {
                                    Title = "Digite Nome da Loja (abreviado p/ tela principal)",
                                    Message = "",
                                    IsCancellable = false,
                                    InputType = InputType.Default,
                                    OnTextChanged = (args) => { args.Value = args.Value.ToUpper(); }
                                }, default(System.Threading.CancellationToken?)).ConfigureAwait(true);
                                promptResult4 = promptResult.Text;
                            } while (string.IsNullOrEmpty(promptResult4));
                            string promptResult5;
                            // The responsible person's name is also required and is asked again
                            // until it is not empty.
                            do
                            {
                                PromptResult promptResult5_ = await UserDialogs.Instance.PromptAsync(new PromptConfig()
                                {
                                    Title = "Nome do Responsável deste Aparelho",
                                    Message = "",
                                    IsCancellable = false,
                                    InputType = InputType.Default,
                                    OnTextChanged = (args) => { args.Value = args.Value.ToUpper(); }
                                }, default(System.Threading.CancellationToken?)).ConfigureAwait(true);
                                promptResult5 = promptResult5_.Text;
                            } while (string.IsNullOrEmpty(promptResult5));
                            // Builds the record used only if the serial must be inserted; it
                            // starts inactive and not blocked, with fixed values in the unlock
                            // fields.
                            TAB_AUTORIZADO AUT = new TAB_AUTORIZADO();
                            AUT.ATIVO = false;
                            AUT.BLOQUEADO_PAGAMENTO = false;
                            AUT.SOU_REVENDA = false;
                            AUT.CPF_CNPJ = App.AUTORIZADO.CPF_CNPJ;
                            AUT.DATA_INCLUIDO = DateTime.Now;
                            AUT.DATA_ULTIMO_ACESSO = DateTime.Now;
                            // Validity is counted from the time returned by the repository rather
                            // than the device clock: seven days are added, so a registration on
                            // day D expires on day D+7.
                            DateTime currentDate = await _autorizadoRepository.PegaHoraLocal().ConfigureAwait(true);
                            TimeSpan diferenca = (currentDate - App.AUTORIZADO.DATA_VALIDADE);
                            int expirationPeriodInDays = 7;
                            AUT.DATA_VALIDADE = currentDate.AddDays((double)expirationPeriodInDays);
                            AUT.NOME_LOJA = promptResult4;
                            AUT.NUMERO_LOJA = App.AUTORIZADO.NUMERO_LOJA;
                            AUT.LOJA_SELECIONADA = App.AUTORIZADO.NUMERO_LOJA;
                            AUT.PERMITE_VER_LOJAS = 1;
                            AUT.SERIAL_APARELHO = App.AUTORIZADO.SERIAL_APARELHO;
                            AUT.SOLICITADO_POR = promptResult5;
                            AUT.NOME_APP = "infse";
                            AUT.DESBLOQUEADO_PELO_CNPJ = "11222333000181";
                            AUT.DESBLOQUEADO_PELO_NOME = "lordaFen";
                            await Application.Current.MainPage.DisplayAlert("Aguarde...", "Preparando tudo para uso (demora um pouco)....", "Ok").ConfigureAwait(true);
                            // Shows the busy indicator and waits the configured App.DelayIsBusy so
                            // it can render before the cloud calls.
                            base.IsBusy = true;
                            await Task.Delay(App.DelayIsBusy);
                            // This path is for a serial with no cloud record. The lookup is
                            // repeated just before inserting, so if a record for the serial now
                            // exists it is used instead of inserting a second one.
                            if (LIST_AUT.CPF_CNPJ == null)
                            {
                                TAB_AUTORIZADO LIST_AUT2 = new TAB_AUTORIZADO();
                                LIST_AUT2 = (await _autorizadoRepository.GetAutorizado(App.AUTORIZADO.SERIAL_APARELHO, false).ConfigureAwait(true));
                                if (LIST_AUT2.CPF_CNPJ == null)
                                {
                                    LIST_AUT2 = (await _autorizadoRepository.InsertAutorizado(AUT).ConfigureAwait(true));
                                }
                                // The CPF/CNPJ is persisted only after the cloud step, so an
                                // interrupted registration asks again on the next launch.
                                Preferences.Set("CPF_CNPJ_CLIENTE", App.AUTORIZADO.CPF_CNPJ);
                                App.AUTORIZADO = (TAB_AUTORIZADO)LIST_AUT2.Clone();
                                break; //FIM DO WHILE(TRUE)
                            }
                            // Reached when the cloud already has a record for this serial but the
                            // device had no stored CPF/CNPJ; the existing record is updated with
                            // the typed data, and the new-record object AUT is not sent.
                            LIST_AUT.CPF_CNPJ = App.AUTORIZADO.CPF_CNPJ;
                            LIST_AUT.NUMERO_LOJA = App.AUTORIZADO.NUMERO_LOJA;
                            LIST_AUT.SOLICITADO_POR = promptResult5;
                            LIST_AUT.NOME_LOJA = promptResult4;
                            LIST_AUT.NOME_APP = "infse";
                            TAB_AUTORIZADO LIST_AUT3 = new TAB_AUTORIZADO();
                            LIST_AUT3 = (await _autorizadoRepository.UpdateAutorizado(LIST_AUT).ConfigureAwait(true));
                            Preferences.Set("CPF_CNPJ_CLIENTE", App.AUTORIZADO.CPF_CNPJ);
                            // As in the insert path, App.AUTORIZADO takes the Clone of what the
                            // repository returned, and the break leaves the registration loop.
                            App.AUTORIZADO = (TAB_AUTORIZADO)LIST_AUT3.Clone();
                            break; //FIM DO WHILE(TRUE)
                        }
                    }
                }
                else
                {
                    //UPDATE DE DADOS DO APARELHO
                    if (LIST_AUT.CPF_CNPJ != null)
                    {
                        // A device that is already registered reports its version, app name and
                        // last access time on each start.
                        LIST_AUT.VERSAOAPP = App.VERSAO;
                        LIST_AUT.NOME_APP = "infse";
                        LIST_AUT.DATA_ULTIMO_ACESSO = DateTime.Now;

                        // The update sends the store number from preferences, defaulting to 1. The
                        // record's previous number is kept in L and written back onto the returned
                        // object, so App.AUTORIZADO keeps the number the record had before this
                        // call.
                        int L = LIST_AUT.NUMERO_LOJA;
                        LIST_AUT.NUMERO_LOJA = Preferences.Get("NUMERO_LOJA", 1);
                        LIST_AUT = await _autorizadoRepository.UpdateAutorizado(LIST_AUT).ConfigureAwait(true);
                        LIST_AUT.NUMERO_LOJA = L;
                    }
                    App.AUTORIZADO = (TAB_AUTORIZADO)LIST_AUT.Clone();
                }

                // A non-empty FRAUDE text from the cloud record is shown to the user and then ends
                // the process, so startup cannot continue past it.
                if (!String.IsNullOrEmpty(App.AUTORIZADO.FRAUDE))
                {
                    await Application.Current.MainPage.DisplayAlert("Aviso !", App.AUTORIZADO.FRAUDE, "OK").ConfigureAwait(true);
                    Process.GetCurrentProcess().Kill();
                }

                // Only records with PERMITE_VER_LOJAS equal to 1 may start on the selected store;
                // any other value pins the app to the device's own store.
                if (App.AUTORIZADO.PERMITE_VER_LOJAS == 1)
                {
                    App.LOJA_SELECIONADA = App.AUTORIZADO.LOJA_SELECIONADA;
                }
                else
                {
                    App.LOJA_SELECIONADA = App.AUTORIZADO.NUMERO_LOJA;
                }

                // Each settings table follows the same pattern: read it, and a null IDENTIFICADOR
                // means no row exists yet, so default values are created and used instead.
                ISenhaRepository _senhaRepository = new SenhaRepository();
                TAB_SENHAS LIST_SENHAS = new TAB_SENHAS();
                LIST_SENHAS = (await _senhaRepository.GetAllSenha().ConfigureAwait(true));
                if (LIST_SENHAS.IDENTIFICADOR == null)
                {
                    App.SENHAS = (await _senhaRepository.CriaPadraoSenha().ConfigureAwait(true));
                }
                else
                {
                    App.SENHAS = LIST_SENHAS;
                }
                // Messages are loaded into App.MSG, with a default set created when none are
                // stored.
                IMensagemRepository _mensagemRepository = new MensagemRepository();
                TAB_MSG LIST_MSG = new TAB_MSG();
                LIST_MSG = (await _mensagemRepository.GetAllMensagem().ConfigureAwait(true));
                if (LIST_MSG.IDENTIFICADOR == null)
                {
                    App.MSG = (await _mensagemRepository.CriaPadraoMSG().ConfigureAwait(true));
                }
                else
                {
                    App.MSG = LIST_MSG;
                }
                // Parameters are loaded into App.PARAMETROS, with defaults created when the table
                // is empty.
                IParametroRepository _parametroRepository = new ParametroRepository();
                TAB_PARAMETROS LIST_PAR = new TAB_PARAMETROS();
                LIST_PAR = (await _parametroRepository.GetAllParametro().ConfigureAwait(true));
                if (LIST_PAR.IDENTIFICADOR == null)
                {
                    App.PARAMETROS = (await _parametroRepository.CriaPadrao().ConfigureAwait(true));
                }
                else
                {
                    App.PARAMETROS = LIST_PAR;
                }
                // Extras are loaded into App.EXTRAS, with defaults created when the table is
                // empty.
                IExtrasRepository _extraRepository = new ExtrasRepository();
                TAB_EXTRAS LIST_EXTRAS = new TAB_EXTRAS();
                LIST_EXTRAS = (await _extraRepository.GetAllExtra().ConfigureAwait(true));
                if (LIST_EXTRAS.IDENTIFICADOR == null)
                {
                    App.EXTRAS = (await _extraRepository.CriaPadraoExtras().ConfigureAwait(true));
                }
                else
                {
                    App.EXTRAS = LIST_EXTRAS;
                }
                // Only the SEQUENCIAL_RZ value from the sequence table is kept in App; the rest of
                // the record is not stored.
                ISequencialRepository _sequencialRepository = new SequencialRepository();
                TAB_SEQUENCIAL LIST_SEQ = (await _sequencialRepository.GetAllSequencial().ConfigureAwait(true));
                TAB_SEQUENCIAL LIST2 = new TAB_SEQUENCIAL();
                if (LIST_SEQ.IDENTIFICADOR == null)
                {
                    LIST2 = (await _sequencialRepository.CriaPadraoSequencial().ConfigureAwait(true));
                }
                else
                {
                    LIST2 = LIST_SEQ;
                }
                App.SEQUENCIAL_RZ = LIST2.SEQUENCIAL_RZ;
                // The printer setup is loaded during startup, before the login screen opens.
                ImprimeRecibo ImprimeRecibo = new ImprimeRecibo();
                ImprimeRecibo.Carrega_Impressora();
                // The fixed two-second pause keeps the splash visible before LoginView is pushed
                // on top of it; the splash stays in the navigation stack underneath.
                await Task.Delay(2000).ConfigureAwait(true);
                await this.Navigation.PushAsync(new LoginView(), true).ConfigureAwait(true);
            }
        }

        /// <summary>
        /// The exit button ends the whole process at once, the same way as the failure paths during
        /// startup.
        /// </summary>
        private void butt_sair_Clicked(object sender, EventArgs e)
        {
            Process.GetCurrentProcess().Kill();
        }
    }
}
