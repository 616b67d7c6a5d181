/*
 * Backs the screen for one client record: the constructor keeps the chosen TAB_AUTORIZADO and its
 * validity date, binds each command to a private async handler, and starts a lookup of the
 * client's email and CPF/CNPJ in the client RPS repository. That lookup fills EMAIL_LOGIN and
 * CNPJ_AUTORIZADO and keeps the fetched record in cli, whose raw CPF_CNPJ the CNPJ-authorization
 * handler reads later. The register, block, release and CNPJ handlers each first find the site
 * login by email through IAutorizadoRepository.LoginExiste and branch on its Id and app_usuario.
 * Update and remove write _autorizado back through _autorizadoRepository while IsBusy is set, then
 * leave the page.
 */
using aldeVio.Models;
using aldeVio.Services.Autorizado;
using aldeVio.Services.ClienteRPS;
using aldeVio.Utils;
using aldeVio.Views.MeusClientes;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace aldeVio.ViewModels.MeusClientes
{
    internal class DetalheMeusClientesViewModel : BaseMeusClientesViewModel
    {
        public ICommand UpdateMeuClienteCommand { get; private set; }
        public ICommand RemoverClienteCommand { get; private set; }
        public ICommand BACKTOHOME { get; private set; }
        public object MessagingPlugin { get; private set; }
        public ICommand CadastrarLoginSiteCommand { get; private set; }
        public ICommand BloquearLoginSiteCommand { get; private set; }
        public ICommand LiberarLoginSiteCommand { get; private set; }
        public ICommand CadastrarCNPJLOJACommand { get; set; }
        public ICommand InicializaData { get; private set; }
        /// <summary>
        /// Validity date copied from the selected record in the constructor; InicializaDataCommand
        /// puts this copy back into SelectedDate.
        /// </summary>
        DateTime VALIDADE;
        /// <summary>
        /// Client record from the RPS repository; it starts as a new instance and is replaced when
        /// PegaEmailCliente's lookup returns, so its CPF_CNPJ reflects the lookup only after that
        /// point.
        /// </summary>
        TAB_CLIENTE_RPS cli = new TAB_CLIENTE_RPS();
        /// <summary>
        /// Every command wraps an async handler with ConfigureAwait(true), so code after each await
        /// resumes on the captured context where DisplayAlert and navigation are called.
        /// </summary>
        public DetalheMeusClientesViewModel(INavigation navigation, TAB_AUTORIZADO selectedCliente)
        {
            _navigation = navigation;
            _autorizado = selectedCliente;
            VALIDADE = selectedCliente.DATA_VALIDADE;
            _autorizadoRepository = new AutorizadoRepository();
            UpdateMeuClienteCommand = new Command(async () => await UpdateMeuCliente().ConfigureAwait(true));
            RemoverClienteCommand = new Command(async () => await RemoverCliente().ConfigureAwait(true));
            CadastrarLoginSiteCommand = new Command(async () => await ExecutarLoginSiteCommand().ConfigureAwait(true));
            BloquearLoginSiteCommand = new Command(async () => await ExecutarBloquearLoginSiteCommand().ConfigureAwait(true));
            LiberarLoginSiteCommand = new Command(async () => await ExecutarLiberarLoginSiteCommand().ConfigureAwait(true));
            CadastrarCNPJLOJACommand = new Command(async () => await ExecutarCadastrarCNPJLOJACommand().ConfigureAwait(true));
            InicializaData = new Command(async () => await InicializaDataCommand().ConfigureAwait(true));
            BACKTOHOME = new Command(() => VoltarInicio());
            // The lookup finishes asynchronously, so EMAIL_LOGIN and CNPJ_AUTORIZADO are set some
            // time after the constructor returns.
            PegaEmailCliente();
        }
        /// <summary>
        /// Prefers EMAIL_CONTATO, falls back to EMAIL, and stops with an alert when both are empty;
        /// in that case the CPF/CNPJ step is skipped and CNPJ_AUTORIZADO keeps its previous value.
        /// </summary>
        private async Task PegaEmailCliente()
        {
            cli = await(new ClienteRPSRepository()).GetEmailClienteRPS(_autorizado.CPF_CNPJ);
            if (!string.IsNullOrEmpty(cli.EMAIL_CONTATO))
            {
                EMAIL_LOGIN = cli.EMAIL_CONTATO;
            }
            else
            if (!string.IsNullOrEmpty(cli.EMAIL))
            {
                EMAIL_LOGIN = cli.EMAIL;
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Esse cliente não possui o EMAIL de CONTATO cadastrado.\r\nPeça a ele para preencher  PROGRAMAÇÃO-> 'CADASTRO DO USUARIO DESTE PROGRAMA'", "OK").ConfigureAwait(true);
                return;
            }

            string nn = "";
            // An empty CPF_CNPJ shows an alert and returns before CNPJ_AUTORIZADO is assigned.
            if (!string.IsNullOrEmpty(cli.CPF_CNPJ))
            {
                // Length 11 selects the CPF mask; any other length, such as 14, selects the CNPJ
                // mask with groups 2.3.3/4-2.
                if (cli.CPF_CNPJ.Length == 11)
                {
                    nn = $@"{formatar_string.Formatar(cli.CPF_CNPJ, "###.###.###-##")}";
                }
                else
                {
                    nn = $@"{formatar_string.Formatar(cli.CPF_CNPJ, "##.###.###/####-##")}";
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Esse cliente não possui o CNPJ cadastrado.\r\nPeça a ele para preencher  PROGRAMAÇÃO-> 'CADASTRO DO USUARIO DESTE PROGRAMA'", "OK").ConfigureAwait(true);
                return;
            }
            // Reached only when both an email and a CPF/CNPJ were found.
            CNPJ_AUTORIZADO = nn;
        }
        /// <summary>
        /// Creates a new login with app_usuario 1 and ATIVO 1 only when no login exists for the
        /// email; an existing login is never changed here, only reported with a message that
        /// depends on its app_usuario.
        /// </summary>
        private async Task ExecutarLoginSiteCommand()
        {
            // EMAIL_LOGIN comes from the lookup, so this alert also appears while that lookup is
            // still pending or found no email.
            if (string.IsNullOrEmpty(EMAIL_LOGIN) || string.IsNullOrWhiteSpace(SENHA_LOGIN))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Informe uma SENHA desejada para acesso ao site da lordaFen", "OK").ConfigureAwait(true);
                return;
            }
            IAutorizadoRepository _repo = new AutorizadoRepository();
            TAB_LOGIN login = new TAB_LOGIN();
            login.senha = SENHA_LOGIN;
            login.email = EMAIL_LOGIN;
            login.app_usuario = 1;//revenda=0 usuario=1
            login.ATIVO = 1;
            // An empty Id in the returned record means no login exists for this email.
            TAB_LOGIN id = await _repo.LoginExiste(login);
            if (string.IsNullOrEmpty(id.Id))
            {
                login = await _repo.InsertLogin(login);
                // The insert counts as failed when the returned record has an empty Id.
                if (string.IsNullOrEmpty(login.Id))
                {
                    await Application.Current.MainPage.DisplayAlert("Erro !", $"Erro ao cadastrar Login, tente novamente ou contacte a lordaFen.", "OK").ConfigureAwait(true);
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("Sucesso !", $"Login cadastrado. Anote a SENHA cadastrada.", "OK").ConfigureAwait(true);
                return;
            }
            else
            {
                // app_usuario 1 marks an end-user login and 0 a reseller login, per the comment on
                // the assignment above.
                if (id.app_usuario == 1)
                    await Application.Current.MainPage.DisplayAlert("Aviso !", $"Esse EMAIL já está cadastrado.", "OK").ConfigureAwait(true);
                else
                    await Application.Current.MainPage.DisplayAlert("Aviso !", $"Esse EMAIL já está cadastrado e é de REVENDA", "OK").ConfigureAwait(true);
            }
        }
        /// <summary>
        /// Sets ATIVO to 0 on an existing end-user login; no password is needed, and reseller
        /// logins (app_usuario 0) and unknown emails are rejected before any update.
        /// </summary>
        private async Task ExecutarBloquearLoginSiteCommand()
        {
            if (string.IsNullOrEmpty(EMAIL_LOGIN))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Informe EMAIL desejado para bloqueio ao acesso ao site da lordaFen", "OK").ConfigureAwait(true);
                return;
            }
            IAutorizadoRepository _repo = new AutorizadoRepository();
            TAB_LOGIN login = new TAB_LOGIN();
            login.senha = SENHA_LOGIN;
            login.email = EMAIL_LOGIN;
            login.app_usuario = 1;//revenda=0 usuario=1
            login.ATIVO = 1;
            TAB_LOGIN id = await _repo.LoginExiste(login);
            if (string.IsNullOrEmpty(id.Id))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Esse EMAIL não existe, contacte a lordaFen para esta operação.", "OK").ConfigureAwait(true);
                return;
            }
            if (id.app_usuario == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Ops..", $"Esse EMAIL é de REVENDA e não pode ser alterado.", "OK").ConfigureAwait(true);
                return;
            }
            // Changes the record returned by LoginExiste, not the local login object, so the
            // stored Id and other fields go back to UpdateLogin as they were read.
            id.ATIVO = 0;
            // UpdateLogin reports failure through its bool result, which chooses between the error
            // and success alerts.
            if (!await _repo.UpdateLogin(id))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Erro ao bloquear esse EMAIL, contacte a lordaFen para esta operação.", "OK").ConfigureAwait(true);
                return;
            }
            await Application.Current.MainPage.DisplayAlert("Sucesso !", $"EMAIL foi bloqueado", "OK").ConfigureAwait(true);
        }
        /// <summary>
        /// Same steps as the block handler, except that ATIVO is set to 1.
        /// </summary>
        private async Task ExecutarLiberarLoginSiteCommand()
        {
            if (string.IsNullOrEmpty(EMAIL_LOGIN))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Informe EMAIL desejado para bloqueio ao acesso ao site da lordaFen", "OK").ConfigureAwait(true);
                return;
            }

            IAutorizadoRepository _repo = new AutorizadoRepository();
            TAB_LOGIN login = new TAB_LOGIN();
            login.senha = SENHA_LOGIN;
            login.email = EMAIL_LOGIN;
            login.app_usuario = 1;//revenda=0 usuario=1
            login.ATIVO = 1;
            TAB_LOGIN id = await _repo.LoginExiste(login);
            if (string.IsNullOrEmpty(id.Id))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Esse EMAIL não existe, contacte a lordaFen para esta operação.", "OK").ConfigureAwait(true);
                return;
            }
            if (id.app_usuario == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Ops..", $"Esse EMAIL é de REVENDA e não pode ser alterado.", "OK").ConfigureAwait(true);
                return;
            }
            id.ATIVO = 1;
            if (!await _repo.UpdateLogin(id))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Erro ao Liberar esse EMAIL, contacte a lordaFen para esta operação.", "OK").ConfigureAwait(true);
                return;
            }
            await Application.Current.MainPage.DisplayAlert("Sucesso !", $"EMAIL foi Liberado", "OK").ConfigureAwait(true);
        }
        /// <summary>
        /// Links the client's CPF/CNPJ to an existing end-user login for app "IPARK" under a
        /// display name; a missing name or email, an unknown login, a reseller login or an already
        /// linked CNPJ each stop with an alert before the insert.
        /// </summary>
        private async Task ExecutarCadastrarCNPJLOJACommand()
        {
            if (string.IsNullOrEmpty(NOME_CNPJ_AUTORIZADO))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Informe nome amigável para aparecer no site da lordaFen", "OK").ConfigureAwait(true);
                return;
            }
            //verificar se login é revenda ou usuario.
            if (string.IsNullOrEmpty(EMAIL_LOGIN))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Informe o EMAIL deste LOGIN", "OK").ConfigureAwait(true);
                return;
            }
            IAutorizadoRepository _repo = new AutorizadoRepository();
            TAB_LOGIN login = new TAB_LOGIN();
            login.email = EMAIL_LOGIN;
            // The lookup sets only email, so password, app_usuario and ATIVO stay at their
            // defaults.
            TAB_LOGIN id = await _repo.LoginExiste(login);
            if (string.IsNullOrEmpty(id.Id))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Esse EMAIL de LOGIN ainda não existe, cadastre ANTES de autorizar esse CNPJ.", "OK").ConfigureAwait(true);
                return;
            }
            if (id.app_usuario == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Ops..", $"Esse EMAIL é de REVENDA portanto este CNPJ não pode ser cadastrado.", "OK").ConfigureAwait(true);
                return;
            }
            TAB_CNPJ_AUTORIZADOS APP_USER = new TAB_CNPJ_AUTORIZADOS();
            // The authorization row is keyed by the Id of the login found above.
            APP_USER.Id = id.Id;
            // Uses the unformatted CPF_CNPJ from cli, not the masked CNPJ_AUTORIZADO shown on
            // screen.
            APP_USER.cnpj_autorizado = cli.CPF_CNPJ;
            APP_USER.app_qual_aplicativo = "IPARK";
            APP_USER.cnpj_nome_loja = NOME_CNPJ_AUTORIZADO;
            if (await _repo.ExisteCnpjAutorizados(APP_USER))
            {
                await Application.Current.MainPage.DisplayAlert("Ops..", $"Esse CNPJ já está cadastrado.", "OK").ConfigureAwait(true);
                return;
            }
            //update en site .net - tab_cnpj_autorizados  CNPJ,NOMEAMIGAVEL.
            APP_USER = await _repo.InsertCnpjAutorizados(APP_USER);
            // The insert signals failure by returning Id "erro" rather than by throwing.
            if (APP_USER.Id == "erro")
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Erro ao autorizar este CNPJ, contacte a lordaFen para esta operação.", "OK").ConfigureAwait(true);
                return;
            }
            await Application.Current.MainPage.DisplayAlert("Sucesso !", $"CNPJ foi Liberado para acesso ao site lordaFen", "OK").ConfigureAwait(true);
        }
        /// <summary>
        /// VALIDADE is a DateTime copied in the constructor, so later changes to
        /// _autorizado.DATA_VALIDADE don't affect the value restored here.
        /// </summary>
        private async Task InicializaDataCommand()
        {
            SelectedDate = VALIDADE;
        }
        private void VoltarInicio()
        {
            // Navigation is ignored while an update or removal is running.
            if (!IsBusy)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }
        /// <summary>
        /// Runs only after the user confirms with OK; it overwrites the unlock fields, saves the
        /// record, then clears NOME_REVENDA on the client RPS record.
        /// </summary>
        private async Task RemoverCliente()
        {
            if (await Application.Current.MainPage.DisplayAlert("Remover Cliente", $"Deseja mesmo remover este Cliente: " + _autorizado.NOME_LOJA + @" ?", "OK", "Cancelar").ConfigureAwait(true))
            {
                // Any exception shows an alert and returns; finally still clears the busy state,
                // and the success alert and navigation run only when nothing threw.
                try
                {
                    LoadingMessage = "Atualizando...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);
                    _autorizado.NOME_REVENDA_DESBLOQUEOU = "lordaFen";
                    _autorizado.DESBLOQUEADO_PELO_NOME = "lordaFen";
                    _autorizado.DESBLOQUEADO_PELO_CNPJ = "11222333000181";
                    _autorizado.DESBLOQUEADO_PELO_SERIAL = "0000000000000000";
                    await _autorizadoRepository.UpdateAutorizado(_autorizado).ConfigureAwait(true);
                    IClienteRPSRepository _clienteusuarioRepository = new ClienteRPSRepository();
                    // GetClienteRPS takes no key, so the record it returns is the one whose
                    // NOME_REVENDA is cleared.
                    TAB_CLIENTE_RPS get = await _clienteusuarioRepository.GetClienteRPS().ConfigureAwait(true);
                    get.NOME_REVENDA = "";
                    await _clienteusuarioRepository.UpdateClienteRPS(get);
                }
                catch
                {
                    await Application.Current.MainPage.DisplayAlert("Erro !", $"RemoverCliente", "OK").ConfigureAwait(true);
                    return;
                }
                finally
                {
                    LoadingMessage = string.Empty;
                    IsBusy = false;
                }
                await Application.Current.MainPage.DisplayAlert("Excluido !", $"Este Cliente e seus dados foram excluidos.", "OK").ConfigureAwait(true);
                BackToHome.VoltarNome(_navigation);
            }
        }
        /// <summary>
        /// Saves _autorizado, then tries to email its contents; errors from the email step are
        /// caught separately, so the page still closes, while an error from the save or from
        /// PopAsync shows an alert and keeps the page open.
        /// </summary>
        private async Task UpdateMeuCliente()
        {
            try
            {
                LoadingMessage = "Alterando...";
                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);
                await _autorizadoRepository.UpdateAutorizado(_autorizado).ConfigureAwait(true);
                //-------------------ENVIANDO UM EMAIL
                try
                {
                    string assunto = $"Licenciamento iNFSe";
                    string mensagem = JsonConvert.SerializeObject(_autorizado);
                    // Replaces every comma, including commas inside values, so {"A":1,"B":"x"}
                    // becomes {"A":1 and "B":"x"} on two lines.
                    mensagem = mensagem.Replace(",", "\r\n");
                    System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage();
                    mail.To.Add("suporte@licencas.example");
                    mail.Subject = assunto;
                    mail.Body = mensagem;
                    System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient("smtp.licencas.example");
                    mail.From = new System.Net.Mail.MailAddress("envio@licencas.example");
                    client.Port = 25;
                    client.Credentials = new NetworkCredential("envio@licencas.example", "<SMTP_PASSWORD>");
                    client.EnableSsl = false;
                    aldeVio.Helpers.Nuvem.Smtp(client);
                    client.Send(mail);
                }
                catch (Exception)
                {
                }


                // Reached only when UpdateAutorizado did not throw.
                await _navigation.PopAsync().ConfigureAwait(true);
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"UpdatemeusClientes", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }
    }
}
