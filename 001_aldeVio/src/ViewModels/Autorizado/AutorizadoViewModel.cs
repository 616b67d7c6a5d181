/*
 * Backs a screen that shows and edits this phone's authorization record, a TAB_AUTORIZADO held in
 * `_autorizado` and exposed through bindable properties that write straight into it and raise
 * PropertyChanged. Commands load that record by the device serial, validate and save edits after
 * checking the store number against the company's branches, delete it, e-mail a reseller with
 * activation data, and activate another phone's record from a scanned QR code. Most operations
 * share IsBusy and LoadingMessage: they return early while busy, set both, wait App.DelayIsBusy
 * and clear both in finally. Typing a CPF or CNPJ into DESBLOQUEADO_PELO_CNPJ starts a reseller
 * lookup that fills in the reseller's name. App.AUTORIZADO and App.CLIENTERPS are read throughout,
 * and App.AUTORIZADO is replaced on save.
 */
using FluentValidation.Results;
using aldeVio.Models;
using aldeVio.Services.Autorizado;
using aldeVio.Services.Revendas;
using aldeVio.Utils;
using aldeVio.Validator.Autorizado;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Net.Mail;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Autorizado
{
    public class AutorizadoViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Record behind nearly every bound property. It starts as an empty instance so getters
        /// work before loading. A load replaces it, and a save makes App.AUTORIZADO point to this
        /// same object, so later edits on this screen also change the app-level record.
        /// </summary>
        TAB_AUTORIZADO _autorizado;
        INavigation _navigation;
        AutorizadoValidador _autorizadoValidator;
        IAutorizadoRepository _autorizadoRepository;
        /// <summary>
        /// Last reseller found by Procura_cpfcnpj. It starts empty and is overwritten by every
        /// lookup.
        /// </summary>
        TAB_REVENDA _revenda;

        public ICommand UpdateAutorizadoCommand { get; private set; }
        public ICommand DeleteAllAutorizadoCommand { get; private set; }
        public ICommand LoadAutorizadoCommand { get; private set; }
        public ICommand LiberarCelularClienteCommand { get; private set; }
        public ICommand EnviaSMSRevendaCommand { get; private set; }
        public ICommand BACKTOHOME { get; private set; }

        /// <summary>
        /// Each command wraps an async method in a lambda that the Command runs without waiting for
        /// it. App.AUTORIZADO must already be set, because ATIVADO and the QR text are copied from
        /// it here once and not refreshed on load.
        /// </summary>
        public AutorizadoViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _autorizadoValidator = new AutorizadoValidador();
            _autorizado = new TAB_AUTORIZADO();
            _autorizadoRepository = new AutorizadoRepository();
            _revenda = new TAB_REVENDA();

            UpdateAutorizadoCommand = new Command(async () => await UpdateAutorizado());
            LoadAutorizadoCommand = new Command(async () => await ExecuteLoadAutorizadoCommandAsync());
            DeleteAllAutorizadoCommand = new Command(async () => await DeleteAutorizado());
            LiberarCelularClienteCommand = new Command(async () => await LiberarCelularClienteAsync());
            EnviaSMSRevendaCommand = new Command(async () => await EnviaSMSRevenda());
            BACKTOHOME = new Command(() => VoltarInicio());

            // ATIVADO is a separate copy taken from the app-level record. ATIVO, by contrast,
            // reads the record loaded into `_autorizado`.
            ATIVADO = App.AUTORIZADO.ATIVO;

            // Writes the backing field directly, so no PropertyChanged is raised. That is fine in
            // the constructor because no binding has subscribed yet.
            mostrar_qrcode = App.AUTORIZADO.SERIAL_APARELHO;
        }

        /// <summary>
        /// Ignored while an operation is running, so the user cannot navigate away mid-save or
        /// mid-send.
        /// </summary>
        void VoltarInicio()
        {
            if (!IsBusy)
                aldeVio.Utils.BackToHome.VoltarNome(_navigation);
        }

        /// <summary>
        /// Builds and sends an e-mail over SMTP to the reseller's address. It returns with a red
        /// toast first if the customer has no cell phone or no reseller string, or if that string
        /// has no '|'. These checks run before IsBusy is set, so no loading indicator is shown for
        /// them.
        /// </summary>
        async Task EnviaSMSRevenda()
        {
            if (IsBusy)
                return;
            try
            {
                if (App.CLIENTERPS.CELULAR == null)
                {
                    var toast = new Acr.UserDialogs.ToastConfig("É preciso ATUALIZAR o cadastro do Usuário e CADASTRAR um CELULAR para CONTATO")
                    {
                        Position = Acr.UserDialogs.ToastPosition.Bottom,
                    };
                    toast.SetDuration(3000);
                    toast.SetBackgroundColor(System.Drawing.Color.Red);
                    Acr.UserDialogs.UserDialogs.Instance.Toast(toast);
                    return;
                }
                string EMAILREVENDA = string.Empty;
                if (App.CLIENTERPS.NOME_REVENDA == null)
                {
                    var toast = new Acr.UserDialogs.ToastConfig("É preciso ATUALIZAR o cadastro do Usuário.")
                    {
                        Position = Acr.UserDialogs.ToastPosition.Bottom,
                    };
                    toast.SetDuration(3000);
                    toast.SetBackgroundColor(System.Drawing.Color.Red);
                    Acr.UserDialogs.UserDialogs.Instance.Toast(toast);
                    return;
                }
                // The address is everything after the first '|'. For NOME_REVENDA "ABC|xyz": index
                // 3, size 7-3-1 = 3, Substring(4, 3) = "xyz". A second '|' would stay inside the
                // address.
                if (App.CLIENTERPS.NOME_REVENDA.Length > 0 && App.CLIENTERPS.NOME_REVENDA.Contains("|"))
                {
                    int index = App.CLIENTERPS.NOME_REVENDA.IndexOf("|");
                    int size = App.CLIENTERPS.NOME_REVENDA.Length - index - 1;
                    EMAILREVENDA = App.CLIENTERPS.NOME_REVENDA.Substring(index + 1, size);
                }
                else
                {
                    var toast = new Acr.UserDialogs.ToastConfig("É preciso ATUALIZAR o cadastro do Usuário.")
                    {
                        Position = Acr.UserDialogs.ToastPosition.Bottom,
                    };
                    toast.SetDuration(3000);
                    toast.SetBackgroundColor(System.Drawing.Color.Red);
                    Acr.UserDialogs.UserDialogs.Instance.Toast(toast);
                    return;
                }
                IsBusy = true;
                LoadingMessage = "Enviando E-Mail...";
                // The short delay lets the binding show "Enviando E-Mail..." before the blocking
                // Send call runs.
                await Task.Delay(App.DelayIsBusy);
                // The body carries the CNPJ and serial from App.AUTORIZADO and the contact cell
                // phone from App.CLIENTERPS, one item per line.
                string mensagem = "Dados para ativação de iNFSe de cliente\r\n" +
                                   "Avisar CLIENTE quando ativar" +
                                   "\r\n" +
                                   "CNPJ:" + App.AUTORIZADO.CPF_CNPJ +
                                   "\r\n" +
                                   "SERIAL APARELHO:" + App.AUTORIZADO.SERIAL_APARELHO +
                                   "\r\n" +
                                   "CELULAR PARA CONTATO:" + App.CLIENTERPS.CELULAR;
                string titulo = "Ativação iNFSe";
                // The inner catch handles any failure in building or sending the mail, such as a
                // malformed address in To.Add or an SMTP error, and tells the user to phone
                // instead. The outer catch only covers failures outside this block.
                try
                {
                    MailMessage mail = new MailMessage();
                    SmtpClient mandar_email = new SmtpClient("smtp.mailhost.example");
                    mail.From = new MailAddress("app@mailhost.example");
                    mail.To.Add(EMAILREVENDA);
                    mail.Subject = titulo;
                    mail.Body = mensagem;
                    // Convert yields port 25 here and EnableSsl true below.
                    mandar_email.Port = Convert.ToInt16("25");
                    mandar_email.Credentials = new NetworkCredential("app@mailhost.example", "YOUR_SMTP_PASSWORD");
                    mandar_email.EnableSsl = Convert.ToBoolean("true");
                    // The client is passed to Helpers.Nuvem.Smtp before Send, so anything that
                    // call changes on the client applies to this send.
                    aldeVio.Helpers.Nuvem.Smtp(mandar_email);
                    mandar_email.Send(mail);
                    // ConfigureAwait(true) keeps the continuation on the captured UI context,
                    // which later property changes and dialogs need.
                    await Application.Current.MainPage.DisplayAlert("Enviado", "Email enviado, aguardar contato da lordaFen.", "OK").ConfigureAwait(true);
                }
                catch
                {
                    await Application.Current.MainPage.DisplayAlert("Falha", "Erro ao enviar E-mail, melhor ligar para lordaFen.", "OK").ConfigureAwait(true);
                }
            }
            catch
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro", "EnviarEMAILRevenda", "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }

        /// <summary>
        /// Fetches the record for this device's serial. If nothing comes back, the page is popped,
        /// but the notifications below still run against the previous `_autorizado`.
        /// </summary>
        async Task ExecuteLoadAutorizadoCommandAsync()
        {
            if (IsBusy)
                return;

            try
            {
                IsBusy = true;
                LoadingMessage = "Carregando...";
                await Task.Delay(App.DelayIsBusy);

                TAB_AUTORIZADO AUTORIZADOR = await _autorizadoRepository.GetAutorizado(App.AUTORIZADO.SERIAL_APARELHO, false).ConfigureAwait(true);
                if (AUTORIZADOR == null)
                {
                    await _navigation.PopAsync().ConfigureAwait(true);
                }
                else
                {
                    _autorizado = AUTORIZADOR;
                    // Masks the CPF_CNPJ for display in memory only. UpdateAutorizado restores the
                    // unmasked value before saving.
                    this._autorizado.CPF_CNPJ = formatar_string.Formatar(this._autorizado.CPF_CNPJ, "##.###.###/####-##");
                }

                // The record was swapped directly, bypassing the setters, so each bound property
                // has to be announced for the view to refresh.
                NotifyPropertyChanged(nameof(SERIAL_APARELHO));
                NotifyPropertyChanged(nameof(ATIVO));
                NotifyPropertyChanged(nameof(SOU_REVENDA));
                NotifyPropertyChanged(nameof(CPF_CNPJ));
                NotifyPropertyChanged(nameof(NOME_LOJA));
                NotifyPropertyChanged(nameof(NUMERO_LOJA));
                NotifyPropertyChanged(nameof(PERMITE_VER_LOJAS));
                NotifyPropertyChanged(nameof(SOLICITADO_POR));
                NotifyPropertyChanged(nameof(DATA_INCLUIDO));
                NotifyPropertyChanged(nameof(DATA_VALIDADE));
                NotifyPropertyChanged(nameof(DATA_ULTIMO_ACESSO));
                NotifyPropertyChanged(nameof(DESBLOQUEADO_PELO_CNPJ));
                NotifyPropertyChanged(nameof(DESBLOQUEADO_PELO_NOME));
                NotifyPropertyChanged(nameof(DESBLOQUEADO_PELO_SERIAL));
                NotifyPropertyChanged(nameof(NOME_REVENDA_DESBLOQUEOU));
                NotifyPropertyChanged(nameof(DATA_DESBLOQUEADO));
                // The two visibility flags come from the app-level record, not the loaded one, and
                // exactly one of them is true.
                if (!App.AUTORIZADO.SOU_REVENDA)
                {
                    SOMENTE_REVENDA = false;
                    SOMENTE_CLIENTE = true;
                }
                else
                {
                    SOMENTE_REVENDA = true;
                    SOMENTE_CLIENTE = false;
                }
                NotifyPropertyChanged(nameof(SOMENTE_REVENDA));
                NotifyPropertyChanged(nameof(SOMENTE_CLIENTE));
            }
            catch
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro!!", "ExceuteLoadAutorizado", "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }

        }

        /// <summary>
        /// Runs validation before asking for confirmation or setting IsBusy. An invalid record only
        /// produces an alert listing the errors.
        /// </summary>
        async Task UpdateAutorizado()
        {
            if (IsBusy)
                return;

            try
            {
                var validationResult = _autorizadoValidator.Validate(_autorizado);
                if (validationResult.IsValid)
                {
                    if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Detalhe deste Celular", "Atualizar Cadastro ?", "OK", "Cancelar").ConfigureAwait(true))
                    {
                        LoadingMessage = "Alterando...";
                        IsBusy = true;
                        await Task.Delay(App.DelayIsBusy);
                        bool LjExiste = false;
                        // Loads every branch registered under the company's CPF_CNPJ and searches
                        // it in order for the edited NUMERO_LOJA. An empty list or no match
                        // refuses the change.
                        List<TAB_AUTORIZADO> lojas = await _autorizadoRepository.GetFiliais(App.AUTORIZADO.CPF_CNPJ).ConfigureAwait(true);
                        foreach (TAB_AUTORIZADO loja in lojas)
                        {
                            if (loja.NUMERO_LOJA == this._autorizado.NUMERO_LOJA)
                            {
                                LjExiste = true;
                                break;
                            }
                        }
                        if (LjExiste == false)
                        {
                            // Busy state is cleared before the alert so the indicator does not
                            // cover it. The finally block clears it again.
                            LoadingMessage = string.Empty;
                            IsBusy = false;
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !!!", "NÃO PODE ALTERAR PARA ESTA LOJA PORQUE ELA NÃO EXISTE. Para uma nova LOJA, desinstalar App e reinstalar informando a nova Loja ?", "OK").ConfigureAwait(true);
                            return;
                        }
                        // Puts back the raw CPF_CNPJ from the app-level record. This drops the
                        // display mask added on load and any edit made through the CPF_CNPJ
                        // property.
                        this._autorizado.CPF_CNPJ = App.AUTORIZADO.CPF_CNPJ;

                        // The old store number must be read before App.AUTORIZADO is reassigned.
                        // After that line both references are the same object, so the comparison
                        // below would always find them equal.
                        int NLOJA = App.AUTORIZADO.NUMERO_LOJA;
                        // App.AUTORIZADO is replaced before the repository write, so it already
                        // holds the edited record even if the write throws into the catch.
                        App.AUTORIZADO = _autorizado;
                        await _autorizadoRepository.UpdateAutorizado(_autorizado).ConfigureAwait(true);
                        if (_autorizado.NUMERO_LOJA != NLOJA)
                        {
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Número da Loja foi ALTERADO !", "Abra novamente o Aplicativo !!!", "OK").ConfigureAwait(true);
                            // When the store changed, the process is ended after the alert, so the
                            // user reopens the app. The PopAsync below is never reached in that
                            // case.
                            System.Diagnostics.Process.GetCurrentProcess().Kill();
                        }
                        await _navigation.PopAsync().ConfigureAwait(true);
                    }
                }
                else
                {
                    // Only reached when IsValid is false, so the result is always the failures
                    // joined one per line.
                    string resultMsg = validationResult.IsValid ? "Success!" : string.Join(Environment.NewLine, validationResult.Errors);
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Atualizar Celular", resultMsg, "Ok").ConfigureAwait(true);
                }
            }
            catch
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro!!", "UpdateAutorizado", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
            }
        }

        /// <summary>
        /// No IsBusy guard and no loading message. After confirmation it deletes whatever
        /// `_autorizado` holds, which is the empty initial instance if nothing was loaded, and then
        /// pops the page.
        /// </summary>
        async Task DeleteAutorizado()
        {
            try
            {
                if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Cadastro deste Celular", "Apaga Cadastro deste Celular ?", "OK", "Cancelar").ConfigureAwait(true))
                {
                    await _autorizadoRepository.DeleteAutorizado(_autorizado).ConfigureAwait(true);
                    await _navigation.PopAsync().ConfigureAwait(true);
                }
            }
            catch
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro!!", "DeleteAutorizado", "OK").ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Private auto-properties serve as backing storage for the notifying public properties
        /// below.
        /// </summary>
        string loadingMessage { get; set; }
        public string LoadingMessage
        {
            get { return loadingMessage; }
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged(nameof(LoadingMessage));
            }
        }

        bool isbusy { get; set; }
        /// <summary>
        /// Shared re-entry guard. Most commands return early while it is true, and VoltarInicio
        /// ignores navigation.
        /// </summary>
        public bool IsBusy
        {
            get { return isbusy; }
            set
            {
                isbusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// Procura_cpfcnpj sets this false, waits App.DelayIsBusy, then sets it true again before
        /// searching.
        /// </summary>
        bool _habTeclado { get; set; }
        public bool HABILITA_TECLADO
        {
            get { return _habTeclado; }
            set
            {
                _habTeclado = value;
                NotifyPropertyChanged(nameof(HABILITA_TECLADO));
            }
        }

        bool somenterevenda { get; set; }
        /// <summary>
        /// Set together with SOMENTE_CLIENTE during load so that exactly one of them is true.
        /// </summary>
        public bool SOMENTE_REVENDA
        {
            get { return somenterevenda; }
            set
            {
                somenterevenda = value;
                NotifyPropertyChanged(nameof(SOMENTE_REVENDA));
            }
        }
        bool somentecliente { get; set; }
        public bool SOMENTE_CLIENTE
        {
            get { return somentecliente; }
            set
            {
                somentecliente = value;
                NotifyPropertyChanged(nameof(SOMENTE_CLIENTE));
            }
        }

        bool _ativado { get; set; }
        public bool ATIVADO
        {
            get { return _ativado; }
            set
            {
                _ativado = value;
                NotifyPropertyChanged(nameof(ATIVADO));
            }
        }
        /// <summary>
        /// Stored lowercased. Like the other uppercasing setters below, it throws if given null
        /// because ToLower is called on the value.
        /// </summary>
        public string SERIAL_APARELHO
        {
            get { return _autorizado.SERIAL_APARELHO; }
            set { _autorizado.SERIAL_APARELHO = value.ToLower(); NotifyPropertyChanged(nameof(SERIAL_APARELHO)); }
        }
        public string CPF_CNPJ
        {
            get { return _autorizado.CPF_CNPJ; }
            set { _autorizado.CPF_CNPJ = value.ToUpper(); NotifyPropertyChanged(nameof(CPF_CNPJ)); }
        }
        public string NOME_LOJA
        {
            get { return _autorizado.NOME_LOJA; }
            set { _autorizado.NOME_LOJA = value; NotifyPropertyChanged(nameof(NOME_LOJA)); }
        }
        /// <summary>
        /// This is the value UpdateAutorizado checks against the branch list before it saves.
        /// </summary>
        public int NUMERO_LOJA
        {
            get { return _autorizado.NUMERO_LOJA; }
            set { _autorizado.NUMERO_LOJA = value; NotifyPropertyChanged(nameof(NUMERO_LOJA)); }
        }
        public string SOLICITADO_POR
        {
            get { return _autorizado.SOLICITADO_POR; }
            set { _autorizado.SOLICITADO_POR = value.ToUpper(); NotifyPropertyChanged(nameof(SOLICITADO_POR)); }
        }
        public bool ATIVO
        {
            get { return _autorizado.ATIVO; }
            set { _autorizado.ATIVO = value; NotifyPropertyChanged(nameof(ATIVO)); }
        }
        public bool SOU_REVENDA
        {
            get { return _autorizado.SOU_REVENDA; }
            set { _autorizado.SOU_REVENDA = value; NotifyPropertyChanged(nameof(SOU_REVENDA)); }
        }
        public int PERMITE_VER_LOJAS
        {
            get { return _autorizado.PERMITE_VER_LOJAS; }
            set { _autorizado.PERMITE_VER_LOJAS = value; NotifyPropertyChanged(nameof(PERMITE_VER_LOJAS)); }
        }
        public DateTime DATA_INCLUIDO
        {
            get { return _autorizado.DATA_INCLUIDO; }
            set { _autorizado.DATA_INCLUIDO = value; NotifyPropertyChanged(nameof(DATA_INCLUIDO)); }
        }
        public DateTime DATA_VALIDADE
        {
            get { return _autorizado.DATA_VALIDADE; }
            set { _autorizado.DATA_VALIDADE = value; NotifyPropertyChanged(nameof(DATA_VALIDADE)); }
        }
        public DateTime DATA_ULTIMO_ACESSO
        {
            get { return _autorizado.DATA_ULTIMO_ACESSO; }
            set { _autorizado.DATA_ULTIMO_ACESSO = value; NotifyPropertyChanged(nameof(DATA_ULTIMO_ACESSO)); }
        }
        public string DESBLOQUEADO_PELO_CNPJ
        {
            get
            {
                return _autorizado.DESBLOQUEADO_PELO_CNPJ;
            }
            // Stores the value uppercased, then checks how many digits remain after
            // retira_so_numericos. At 11 or 14 digits it starts a lookup, unless one already
            // succeeded; the lookup is async void, so the setter returns at once. Any other digit
            // count does nothing unless the raw text is under 10 characters, which resets the flag
            // and clears the name. For example, "123" clears the name, while 12 or 13 digits leave
            // everything as it is.
            set
            {
                _autorizado.DESBLOQUEADO_PELO_CNPJ = value.ToUpper(); NotifyPropertyChanged(nameof(DESBLOQUEADO_PELO_CNPJ));
                string CPFCNPJ = formatar_string.retira_so_numericos(_autorizado.DESBLOQUEADO_PELO_CNPJ);
                if (CPFCNPJ.Length == 11 || CPFCNPJ.Length == 14)
                {
                    if (!JA_FORMATADO)
                        Procura_cpfcnpj(CPFCNPJ);
                }
                else if (_autorizado.DESBLOQUEADO_PELO_CNPJ.Length < 10)
                {
                    // Reset only here, so after a successful lookup a new search needs the field
                    // shortened below 10 characters first.
                    JA_FORMATADO = false;
                    this.DESBLOQUEADO_PELO_NOME = "";
                }
            }
        }

        /// <summary>
        /// Set after a lookup succeeds, just before the formatted value is written back. That write
        /// re-enters the setter with 11 or 14 digits, and this flag stops it from searching again.
        /// </summary>
        private bool JA_FORMATADO;
        /// <summary>
        /// Eleven digits go through the CPF check and the CPF mask, fourteen through the CNPJ check
        /// and the CNPJ mask. An invalid CPF is ignored silently, while an invalid CNPJ shows a
        /// warning. It is async void, so exceptions are caught here and the caller cannot await it.
        /// </summary>
        public async void Procura_cpfcnpj(string CPFCNPJDIGITADO)
        {
            try
            {
                if (CPFCNPJDIGITADO.Length == 11)
                {
                    if (aldeVio.Utils.Valida.ValidaCPF(CPFCNPJDIGITADO) == true)
                    {
                        HABILITA_TECLADO = false; await Task.Delay(App.DelayIsBusy); HABILITA_TECLADO = true;
                        IsBusy = true; LoadingMessage = "Procura Revenda";
                        await Task.Delay(App.DelayIsBusy);
                        TAB_REVENDA REVENDA = new TAB_REVENDA();
                        IRevendaRepository _RevendaRepository = new RevendaRepository();
                        REVENDA = await _RevendaRepository.GetRevendaByCNPJ(CPFCNPJDIGITADO).ConfigureAwait(true);
                        _revenda = REVENDA;
                        // A reseller counts as found when its ID is non-null. Otherwise the fields
                        // are cleared and an alert is shown; setting the CNPJ to "" re-enters the
                        // setter, which resets JA_FORMATADO.
                        if (_revenda.ID != null)
                        {
                            DESBLOQUEADO_PELO_CNPJ = _revenda.CPF_CNPJ;
                            DESBLOQUEADO_PELO_NOME = _revenda.NOME;
                            NOME_REVENDA_DESBLOQUEOU = _revenda.NOME;
                            JA_FORMATADO = true;
                            DESBLOQUEADO_PELO_CNPJ = formatar_string.Formatar(DESBLOQUEADO_PELO_CNPJ, "###.###.###-##");
                        }
                        else
                        {
                            IsBusy = false; LoadingMessage = "";
                            DESBLOQUEADO_PELO_CNPJ = "";
                            DESBLOQUEADO_PELO_NOME = "";
                            NOME_REVENDA_DESBLOQUEOU = "";
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !!", "Este CNPJ não é de uma Revenda nossa.\r\nPeça à Revenda para ser incluida neste App", "OK").ConfigureAwait(true);
                        }
                        IsBusy = false; LoadingMessage = "";
                    }
                }
                else if (CPFCNPJDIGITADO.Length == 14)
                {
                    if (aldeVio.Utils.Valida.ValidaCNPJ(CPFCNPJDIGITADO) == true)
                    {
                        HABILITA_TECLADO = false; await Task.Delay(App.DelayIsBusy); HABILITA_TECLADO = true;
                        IsBusy = true; LoadingMessage = "Procura Revenda";
                        await Task.Delay(App.DelayIsBusy);
                        TAB_REVENDA REVENDA = new TAB_REVENDA();
                        IRevendaRepository _RevendaRepository = new RevendaRepository();
                        REVENDA = await _RevendaRepository.GetRevendaByCNPJ(CPFCNPJDIGITADO).ConfigureAwait(true);
                        _revenda = REVENDA;
                        if (_revenda.ID != null)
                        {
                            DESBLOQUEADO_PELO_CNPJ = _revenda.CPF_CNPJ;
                            DESBLOQUEADO_PELO_NOME = _revenda.NOME;
                            NOME_REVENDA_DESBLOQUEOU = _revenda.NOME;
                            JA_FORMATADO = true;
                            DESBLOQUEADO_PELO_CNPJ = formatar_string.Formatar(DESBLOQUEADO_PELO_CNPJ, "##.###.###/####-##");
                        }
                        else
                        {
                            IsBusy = false; LoadingMessage = "";
                            DESBLOQUEADO_PELO_CNPJ = "";
                            DESBLOQUEADO_PELO_NOME = "";
                            NOME_REVENDA_DESBLOQUEOU = "";
                            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !!", "Este CNPJ não é de uma Revenda nossa.\r\nPeça à Revenda para ser incluida neste App", "OK").ConfigureAwait(true);
                        }
                        IsBusy = false; LoadingMessage = "";
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Aviso", "CNPJ está incorreto.", "OK").ConfigureAwait(true);
                    }
                }
                // Raised for every length that got this far, including invalid entries that
                // changed nothing.
                NotifyPropertyChanged(nameof(DESBLOQUEADO_PELO_CNPJ));
            }
            catch (Exception e)
            {
                // Any exception is dropped, and finally clears the busy state.
                e.ToString();
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }
        public string DESBLOQUEADO_PELO_NOME
        {
            get { return _autorizado.DESBLOQUEADO_PELO_NOME; }
            set { _autorizado.DESBLOQUEADO_PELO_NOME = value; NotifyPropertyChanged(nameof(DESBLOQUEADO_PELO_NOME)); }
        }
        public string DESBLOQUEADO_PELO_SERIAL
        {
            get { return _autorizado.DESBLOQUEADO_PELO_SERIAL; }
            set { _autorizado.DESBLOQUEADO_PELO_SERIAL = value; NotifyPropertyChanged(nameof(DESBLOQUEADO_PELO_SERIAL)); }
        }
        public string NOME_REVENDA_DESBLOQUEOU
        {
            get { return _autorizado.NOME_REVENDA_DESBLOQUEOU; }
            set { _autorizado.NOME_REVENDA_DESBLOQUEOU = value; NotifyPropertyChanged(nameof(NOME_REVENDA_DESBLOQUEOU)); }
        }
        public DateTime DATA_DESBLOQUEADO
        {
            get { return _autorizado.DATA_DESBLOQUEADO; }
            set { _autorizado.DATA_DESBLOQUEADO = value; NotifyPropertyChanged(nameof(DATA_DESBLOQUEADO)); }
        }
        string qrlido { get; set; }
        /// <summary>
        /// Text read from a scanned QR code. LiberarCelularClienteAsync uses it as the serial key
        /// of the phone to activate.
        /// </summary>
        public string QrCodeLido
        {
            get { return qrlido; }
            set
            {
                qrlido = value;
                NotifyPropertyChanged(nameof(QrCodeLido));
            }
        }
        string mostrar_qrcode { get; set; }
        /// <summary>
        /// Holds this device's serial, set in the constructor, for display as a QR code.
        /// </summary>
        public string Mostrar_QRCode
        {
            get { return mostrar_qrcode; }
            set
            {
                mostrar_qrcode = value;
                NotifyPropertyChanged(nameof(Mostrar_QRCode));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every setter here passes nameof explicitly, so the CallerMemberName default is used only
        /// on calls that omit the argument.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "") => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        /// <summary>
        /// No IsBusy guard. It looks up the record whose serial equals the scanned text and, if it
        /// has an Id and a CPF_CNPJ, marks it active. It stamps it with this phone's CNPJ,
        /// requester name, serial, the full reseller string and the current time, then saves it.
        /// The final message depends on ATIVO in the record the update returns.
        /// </summary>
        public async Task LiberarCelularClienteAsync()
        {
            try
            {
                LoadingMessage = "Liberando...";
                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);
                string QRCODE = QrCodeLido;
                // This local repository shadows the field of the same name and is a fresh
                // AutorizadoRepository.
                IAutorizadoRepository _autorizadoRepository = new AutorizadoRepository();
                TAB_AUTORIZADO TAB_AUTORIZADO_CEL_CLIENTE = new TAB_AUTORIZADO();
                try
                {
                    TAB_AUTORIZADO_CEL_CLIENTE = await _autorizadoRepository.GetAutorizado(QRCODE, false).ConfigureAwait(true);
                    if (TAB_AUTORIZADO_CEL_CLIENTE.Id != null && TAB_AUTORIZADO_CEL_CLIENTE.CPF_CNPJ != null)
                    {
                        TAB_AUTORIZADO_CEL_CLIENTE.ATIVO = true;
                        TAB_AUTORIZADO_CEL_CLIENTE.DESBLOQUEADO_PELO_CNPJ = App.AUTORIZADO.CPF_CNPJ;
                        TAB_AUTORIZADO_CEL_CLIENTE.DESBLOQUEADO_PELO_NOME = App.AUTORIZADO.SOLICITADO_POR;
                        TAB_AUTORIZADO_CEL_CLIENTE.DESBLOQUEADO_PELO_SERIAL = App.AUTORIZADO.SERIAL_APARELHO;
                        TAB_AUTORIZADO_CEL_CLIENTE.NOME_REVENDA_DESBLOQUEOU = App.CLIENTERPS.NOME_REVENDA;
                        TAB_AUTORIZADO_CEL_CLIENTE.DATA_DESBLOQUEADO = DateTime.Now;
                        TAB_AUTORIZADO_CEL_CLIENTE = await _autorizadoRepository.UpdateAutorizado(TAB_AUTORIZADO_CEL_CLIENTE).ConfigureAwait(true);
                    }
                    else
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro", "QrCode lido não localizado !!!", "Ok").ConfigureAwait(true);
                        LoadingMessage = "";
                        IsBusy = false;
                        return;
                    }
                }
                catch {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro", "QrCode lido é inválido !!!", "Ok").ConfigureAwait(true);
                    LoadingMessage = "";
                    IsBusy = false;
                    return;
                }
                LoadingMessage = "";
                IsBusy = false;
                // Busy state is cleared before the result dialog so the indicator does not stay
                // over it.
                if (TAB_AUTORIZADO_CEL_CLIENTE.ATIVO == true)
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Liberar App", "App no celular Liberado... pode utilizar renteVan", "Ok").ConfigureAwait(true);
                else
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro Liberar", "Não foi possível liberar App. Utilizar o Gerenciador renteVan", "Ok").ConfigureAwait(true);

            }
            catch
            {
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro!!", "LiberarCelCliente", "OK").ConfigureAwait(true);
            }
        }
    }
}
