/*
 * Drives a help screen: it opens a help video chosen by a numeric code, opens the phone dialer
 * with a fixed number, and emails a support request built from app-wide store, customer and device
 * data plus the user's typed text. The constructor wires each command to a private method.
 * EnviaSMSRevenda sets IsBusy and LoadingMessage while sending, and both the phone and email paths
 * clear them in finally blocks, so the view's busy state ends whatever happens. VoltarInicio reads
 * IsBusy and refuses to navigate back mid-send. CODIGO_AJUDA_SELECIONADO must be set before
 * EXECUTA_AJUDA runs.
 */
using aldeVio.Services.Revendas;
using aldeVio.Utils;
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Ajuda
{
    /// <summary>
    /// Only MENSAGEM_REVENDA, LoadingMessage and IsBusy raise PropertyChanged; the public fields
    /// and the commands, assigned once in the constructor, never notify the view.
    /// </summary>
    class AjudaViewModel : INotifyPropertyChanged
    {
        //PROPRIEDADES
        public INavigation _navigation;
        /// <summary>
        /// Read only by ExecutaAjudaCommand to choose the video. As a plain field it raises no
        /// change event, so the caller sets it before running EXECUTA_AJUDA. Its default of 0
        /// matches no case, so running the command while it is unset opens nothing.
        /// </summary>
        public int CODIGO_AJUDA_SELECIONADO;
        private IRevendaRepository _revendaRepository;
        private string msg_revenda;
        private string loadingMessage;
        private bool isbusy;
        //COMANDOS
        public Command BACKTOHOME { get; private set; }
        public Command EXECUTA_AJUDA { get; private set; }
        public System.Windows.Input.ICommand EnviaSMSRevendaCommand { get; private set; }
        public System.Windows.Input.ICommand LigarRevendaCommand { get; private set; }
        // CONSTRUTOR DA CLASSE
        public AjudaViewModel(INavigation navigation)
        {
            // Assigning through the properties leaves the backing fields at false and an empty
            // string instead of null, so bindings start with a defined message.
            IsBusy = false;
            LoadingMessage = "";
            _navigation = navigation;
            _revendaRepository = new RevendaRepository();
            //COMANDO DE VOLTAR
            BACKTOHOME = new Command(() => { VoltarInicio(); });
            //COMANDO PARA EXECUTAR
            EXECUTA_AJUDA = new Command(() => { ExecutaAjudaCommand(); });
            //COMOANDO PARA ENVIAR MENSAGERM
            EnviaSMSRevendaCommand = new Command(async () => await EnviaSMSRevenda().ConfigureAwait(true));
            //COMANDO PARA LIGAR PARA REVENDA
            LigarRevendaCommand = new Command(async () => await ExecutarLigarRevendaCommand().ConfigureAwait(true));
        }
        // MÉTODOS
        private async Task ExecutarLigarRevendaCommand()
        {
            // PhoneDialer.Open throws FeatureNotSupportedException on devices that cannot dial,
            // and that case gets an explanatory alert; any other exception ends the command with
            // no message. The method only awaits inside that catch, so the success path completes
            // synchronously.
            try
            {
                // Opens the platform dialer with the number filled in rather than placing the call
                // directly.
                PhoneDialer.Open("1100000000");
            }
            catch (FeatureNotSupportedException ex)
            {
                ex.ToString();
                await Application.Current.MainPage.DisplayAlert("Erro !", "Este aparelho não tem CHIP para fazer ligações", "OK").ConfigureAwait(true);
            }
            catch (Exception exc)
            {
                exc.ToString();
            }
            finally
            {
                // Runs on every path, including the unsupported-device alert, so this command
                // always ends with IsBusy false and no loading message.
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }
        /// <summary>
        /// Sends the support request by email over SMTP. Two guard checks run first, each showing
        /// an alert and returning before IsBusy changes: no contact phone in
        /// App.CLIENTERPS.CELULAR, then no typed MENSAGEM_REVENDA. Only after both pass does the
        /// busy state start.
        /// </summary>
        private async Task EnviaSMSRevenda()
        {
            // App.CLIENTERPS itself must be non-null: this check runs outside the try, so a null
            // object throws out of the command instead of showing the failure alert.
            if (string.IsNullOrEmpty(App.CLIENTERPS.CELULAR))
            {
                await Application.Current.MainPage.DisplayAlert("Ops..", "Você não informou seu telefone de contato. Vá em 'Programação' -> 'Cadastro do Usuário deste Programa' e preencha o Cadastro.", "OK").ConfigureAwait(true);
                return;
            }
            else if (string.IsNullOrEmpty(MENSAGEM_REVENDA))
            {
                await Application.Current.MainPage.DisplayAlert("Ops..", "Você não digitou sua Mensagem para nós.", "OK").ConfigureAwait(true);
                return;
            }
            else
            {
                // Building the body, configuring the client and sending all sit inside this try,
                // so any failure there, including a null in the app-wide data, shows the failure
                // alert, and the finally clears the busy state.
                try
                {
                    IsBusy = true;
                    LoadingMessage = "Enviando E-Mail...";
                    // Awaiting the delay yields to the UI loop, so the indicator and message can
                    // appear before the synchronous Send below blocks the thread; App.DelayIsBusy
                    // sets how long.
                    await Task.Delay(App.DelayIsBusy);
                    string ASSUNTO = "lordaFen iNFSe Tela Ajuda";
                    // Each field goes on its own CRLF-separated line after a fixed first sentence.
                    // App.AUTORIZADO, App.LOJA_SELECIONADA and App.CLIENTERPS are dereferenced
                    // here, and the user's text comes last, exactly as typed.
                    string MENSAGEM = $"Favor entrar em contato com este cliente abaixo, ele necessita da ajuda no App lordaFen iNFSe." +
                                        $"\r\nCliente:{App.AUTORIZADO.NOME_LOJA}" +
                                        $"\r\nCliente:{App.LOJA_SELECIONADA.ToString()}" +
                                        $"\r\nSolicitado:{App.AUTORIZADO.SOLICITADO_POR}" +
                                        $"\r\nCELULAR PARA CONTATO: {App.CLIENTERPS.CELULAR}" +
                                        $"\r\nSERIAL DO CELULAR: {App.AUTORIZADO.SERIAL_APARELHO}" +
                                        $"\r\nMensagem: {MENSAGEM_REVENDA}";
                    var email = new MailMessage();
                    email.To.Add("sac@suporte.example");
                    email.Subject = ASSUNTO;
                    email.Body = MENSAGEM;
                    SmtpClient smtp = new SmtpClient("smtp.suporte.example");
                    email.From = new MailAddress("app@suporte.example");
                    smtp.Port = 25;
                    smtp.Credentials = new NetworkCredential("app@suporte.example", "<SMTP_PASSWORD>");
                    smtp.EnableSsl = true;
                    // Called after every client setting is applied and just before Send, so it
                    // receives the fully configured client.
                    aldeVio.Helpers.Nuvem.Smtp(smtp);
                    // Synchronous call: it blocks until the server accepts the message or throws,
                    // and the success alert only shows afterwards.
                    smtp.Send(email);
                    await Application.Current.MainPage.DisplayAlert("Enviado", "Email enviado, obrigado pela mensagem.", "OK").ConfigureAwait(true);
                }
                catch (Exception ex)
                {
                    ex.ToString();
                    await Application.Current.MainPage.DisplayAlert("Falha", "Erro ao enviar E-mail, melhor ligar para lordaFen.", "OK").ConfigureAwait(true);
                }
                finally
                {
                    // Clears the busy state set at the start of the try, on success or failure.
                    IsBusy = false;
                    LoadingMessage = string.Empty;
                }
            }
        }
        /// <summary>
        /// Maps the selected code to a help video and opens it in the external browser. Codes are
        /// grouped by hundreds per topic, as the case comments show, but the numbering has gaps:
        /// for example, a value of 305 matches no case, so the switch ends without opening
        /// anything. OpenAsync is started but not awaited, so this method returns immediately.
        /// </summary>
        public void ExecutaAjudaCommand()
        {
            switch (CODIGO_AJUDA_SELECIONADO)
            {
                //nota sem valor impostos (teste)
                case 100:
                    Browser.OpenAsync("https://youtu.be/eRG8R4rdFGI");
                    break;
                //nota una valores de imposto
                case 101:
                    Browser.OpenAsync("https://youtu.be/TFG6xq9l2kE");
                    break;
                //nota antes da prefeitura ispll  101
                case 102:
                    Browser.OpenAsync("https://youtu.be/Jle6WtZO-9U");
                    break;
                //emitir nota
                case 200:
                    Browser.OpenAsync("https://youtu.be/bTJ3RMtYR8c");
                    break;
                //lista serviços
                case 301:
                    Browser.OpenAsync("https://youtu.be/AZx-BTrVB-0");
                    break;
                case 302:
                    Browser.OpenAsync("https://youtu.be/HI5Jxvo5Hvk");
                    break;
                case 304:
                    Browser.OpenAsync("https://youtu.be/JBOo1C4oid0");
                    break;
                case 306:
                    Browser.OpenAsync("https://youtu.be/aWcfl1ANJSA");
                    break;
                case 307:
                    Browser.OpenAsync("https://youtu.be/dQZd6KJg3xc");
                    break;
                case 308:
                    Browser.OpenAsync("https://youtu.be/NCmdzHiFx6U");
                    break;
                case 311:
                    Browser.OpenAsync("https://youtu.be/7bzhdGqYLH0");
                    break;
                case 312:
                    Browser.OpenAsync("https://youtu.be/jNgTOiWKhwY");
                    break;
                case 314:
                    Browser.OpenAsync("https://youtu.be/AmTfGVT6xfY");
                    break;
                case 315:
                    Browser.OpenAsync("https://youtu.be/6n-dw2f8PVg");
                    break;
                case 316:
                    Browser.OpenAsync("https://youtu.be/Kxzjo7PMqyk");
                    break;
                case 317:
                    Browser.OpenAsync("https://youtu.be/3deuoYc5rUM");
                    break;
                case 318:
                    Browser.OpenAsync("https://youtu.be/HBSfmlQSeJA");
                    break;
                case 319:
                    Browser.OpenAsync("https://youtu.be/KqTVmSFUuPs");
                    break;
                //lista clientes
                case 400:
                    Browser.OpenAsync("https://youtu.be/xKPNjTg5Fs0");
                    break;
                case 401:
                    Browser.OpenAsync("https://youtu.be/4KJrm5ZTgLs");
                    break;
                case 402:
                    Browser.OpenAsync("https://youtu.be/MpKYCZPA_UI");
                    break;
                case 403:
                    Browser.OpenAsync("https://youtu.be/SYW227ztB1I");
                    break;
                case 404:
                    Browser.OpenAsync("https://youtu.be/ikAiT-egem4");
                    break;
                case 405:
                    Browser.OpenAsync("https://youtu.be/wQj_UckdYZg");
                    break;
                case 406:
                    Browser.OpenAsync("https://youtu.be/jklVh3oaZNg");
                    break;
                //lista notas emitidas
                case 500:
                    Browser.OpenAsync("https://youtu.be/g61ZfdBYtI0");
                    break;
                //lista cartões
                case 600:
                    Browser.OpenAsync("https://youtu.be/6oOb7reRltI");
                    break;
                case 601:
                    Browser.OpenAsync("https://youtu.be/iJVbjoQoVzM");
                    break;
                case 602:
                    Browser.OpenAsync("https://youtu.be/kxwEcl7IJB0");
                    break;
                case 603:
                    Browser.OpenAsync("https://youtu.be/D8ENnM0aDp4");
                    break;
                case 605:
                    Browser.OpenAsync("https://youtu.be/Tf_dJPgQsMs");
                    break;
                case 606:
                    Browser.OpenAsync("https://youtu.be/Af99NdKVSP4");
                    break;
                case 607:
                    Browser.OpenAsync("https://youtu.be/WvamSo1VPVU");
                    break;
                case 608:
                    Browser.OpenAsync("https://youtu.be/IyNb3tQkjok");
                    break;
                case 650:
                    Browser.OpenAsync("https://youtu.be/cpvZ3qs5XlA");
                    break;
                //VENDAS
                case 701:
                    Browser.OpenAsync("https://youtu.be/tuzy8xZDI8w");
                    break;
                case 707: //NF-e 2.0
                    Browser.OpenAsync("https://youtu.be/Byo6xdFPih4");
                    break;
                case 710:
                    Browser.OpenAsync("");
                    break;
                case 711:
                    Browser.OpenAsync("https://youtu.be/Yzft_KjWQlI");
                    break;
                case 712:
                    Browser.OpenAsync("https://youtu.be/FM28-IWO28A");
                    break;
                //BAIXAR APLICATIVO
                case 750:
                    Browser.OpenAsync("https://youtu.be/Z8C0H-O_0Ho");
                    break;
                //teste do aplicativo
                case 751:
                    Browser.OpenAsync("https://youtu.be/c1n8U6FTjdM");
                    break;
                //apagar dados do aplicativo
                case 752:
                    Browser.OpenAsync("https://youtu.be/uY_LhqJuHHM");
                    break;
                //gravar o banco de dados
                case 753:
                    Browser.OpenAsync("https://youtu.be/oJATNO1KuEk");
                    break;
                //restaurar o banco do dropbox
                case 754:
                    Browser.OpenAsync("https://youtu.be/IRHgtWWMdwc");
                    break;
                //INFORMATIVOS
                case 800:
                    Browser.OpenAsync("https://youtu.be/4zzvpqIWT-w");
                    break;
                case 803:
                    Browser.OpenAsync("https://youtu.be/Eq0lZY0SGf0");
                    break;
                case 820:
                    Browser.OpenAsync("https://youtu.be/KAjW53ixyZM");
                    break;
            }
        }
        /// <summary>
        /// The IsBusy guard makes the back command do nothing while an email is being sent, so the
        /// page cannot be left mid-send; otherwise navigation goes through BackToHome.VoltarNome
        /// with the stored INavigation.
        /// </summary>
        private void VoltarInicio()
        {
            if (IsBusy) return;
            BackToHome.VoltarNome(_navigation);

        }
        /// <summary>
        /// Holds the user's typed message; EnviaSMSRevenda refuses to send when it is null or
        /// empty.
        /// </summary>
        public string MENSAGEM_REVENDA { get { return msg_revenda; } set { msg_revenda = value; NotifyPropertyChanged(); } }
        public string LoadingMessage { get { return loadingMessage; } set { loadingMessage = value; NotifyPropertyChanged(); } }
        /// <summary>
        /// Set true only while the email send is running; VoltarInicio checks it to block
        /// navigation.
        /// </summary>
        public bool IsBusy { get { return isbusy; } set { isbusy = value; NotifyPropertyChanged(); } }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling setter's name, so each property raises the event
        /// for itself without a hard-coded string. The null check skips raising the event when the
        /// view has not subscribed yet.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "") { if (PropertyChanged != null) { PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); } }
    }
}
