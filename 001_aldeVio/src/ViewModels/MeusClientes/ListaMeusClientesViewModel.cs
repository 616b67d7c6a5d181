/*
 * Backs the client list screen: LoadMeusClientesCommand fetches the reseller's clients into
 * MeusClientesList and keeps the same list in AUTORIZADO_TEMP as the unfiltered source. Typing in
 * SearchText filters that source by NOME_LOJA, and picking an item opens DetalheMeusClientesView
 * for it. The view model also holds its own EMAIL_LOGIN and SENHA_LOGIN and offers register, block
 * and release commands for site logins, which find the login by email first and, unlike the detail
 * screen, never branch on app_usuario.
 */
using aldeVio.Models;
using aldeVio.Services.Autorizado;
using aldeVio.Utils;
using aldeVio.Views.MeusClientes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace aldeVio.ViewModels.MeusClientes
{
    internal class ListaMeusClientesViewModel : BaseMeusClientesViewModel
    {
        public ICommand AddCommand { get; private set; }
        public ICommand BACKTOHOME { get; private set; }
        public ICommand LoadMeusClientesCommand { get; private set; }
        /// <summary>
        /// Unfiltered client list; it stays null until a load succeeds, and SearchUserText does
        /// nothing while it is null.
        /// </summary>
        private List<TAB_AUTORIZADO> AUTORIZADO_TEMP;
        public ICommand CadastrarLoginSiteCommand { get; private set; }
        public ICommand BloquearLoginSiteCommand { get; private set; }
        public ICommand LiberarLoginSiteCommand { get; private set; }

        public ListaMeusClientesViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _autorizadoRepository = new AutorizadoRepository();
            BACKTOHOME = new Command(() => VoltarInicio());
            LoadMeusClientesCommand = new Command(async () => await ExecuteLoadLoadMeusClientesCommandAsync().ConfigureAwait(true));
            CadastrarLoginSiteCommand = new Command(async () => await ExecutarLoginSiteCommand().ConfigureAwait(true));
            BloquearLoginSiteCommand = new Command(async () => await ExecutarBloquearLoginSiteCommand().ConfigureAwait(true));
            LiberarLoginSiteCommand = new Command(async () => await ExecutarLiberarLoginSiteCommand().ConfigureAwait(true));
        }
        /// <summary>
        /// Creates a login with app_usuario 1 and ATIVO 1 only when LoginExiste returns an empty
        /// Id; both an email and a non-blank password are required, and an existing login only gets
        /// a notice.
        /// </summary>
        private async Task ExecutarLoginSiteCommand()
        {
            if (string.IsNullOrEmpty(EMAIL_LOGIN) || string.IsNullOrWhiteSpace(SENHA_LOGIN))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Informe EMAIL e SENHA desejados para acesso ao site da lordaFen", "OK").ConfigureAwait(true);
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
                login = await _repo.InsertLogin(login);
                // The insert counts as failed when the returned record has an empty Id.
                if (string.IsNullOrEmpty(login.Id))
                {
                    await Application.Current.MainPage.DisplayAlert("Erro !", $"Erro ao cadastrar Login, tente novamente ou contacte a lordaFen.", "OK").ConfigureAwait(true);
                    return;
                }
                await Application.Current.MainPage.DisplayAlert("Sucesso !", $"Login cadastrado. Anote a SENHA cadastrada.", "OK").ConfigureAwait(true);
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert("Aviso !", $"Esse EMAIL já está cadastrado.", "OK").ConfigureAwait(true);
            }
        }
        /// <summary>
        /// Sets ATIVO to 0 on whatever login matches the email, whatever its app_usuario; the
        /// password is not used to find the login.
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
            // Changes the record returned by LoginExiste, so its stored Id goes back to
            // UpdateLogin.
            id.ATIVO = 0;
            if (!await _repo.UpdateLogin(id))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Erro ao bloquear esse EMAIL, contacte a lordaFen para esta operação.", "OK").ConfigureAwait(true);
                return;
            }
            await Application.Current.MainPage.DisplayAlert("Sucesso !", $"EMAIL foi bloqueado", "OK").ConfigureAwait(true);
        }
        /// <summary>
        /// Same steps as the block handler, with ATIVO set to 1.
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
            id.ATIVO = 1;
            if (!await _repo.UpdateLogin(id))
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"Erro ao Liberar esse EMAIL, contacte a lordaFen para esta operação.", "OK").ConfigureAwait(true);
                return;
            }
            await Application.Current.MainPage.DisplayAlert("Sucesso !", $"EMAIL foi Liberado", "OK").ConfigureAwait(true);
        }
        /// <summary>
        /// Navigation home is ignored while a load is running.
        /// </summary>
        private void VoltarInicio()
        {
            if (!IsBusy)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }
        /// <summary>
        /// Returns early when a load is already running; otherwise fetches through
        /// GetClientesRevenda, and any exception shows an alert and leaves the current list in
        /// place.
        /// </summary>
        private async Task ExecuteLoadLoadMeusClientesCommandAsync()
        {
            try
            {
                if (IsBusy)
                {
                    return;
                }
                LoadingMessage = "Carregando...";
                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);
                List<TAB_AUTORIZADO> clientes = await _autorizadoRepository.GetClientesRevenda().ConfigureAwait(true);
                MeusClientesList = clientes;
                // Both names refer to one list instance; filtering assigns new lists to
                // MeusClientesList, so AUTORIZADO_TEMP keeps the full set.
                AUTORIZADO_TEMP = MeusClientesList;
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", $"ExecuteLoadMensalista", "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
            }
        }
        private async Task ShowMensalistaDetails(TAB_AUTORIZADO cliente)
        {
            await _navigation.PushAsync(new DetalheMeusClientesView(cliente)).ConfigureAwait(true);
        }
        private TAB_AUTORIZADO _selectedClienteItem;
        public TAB_AUTORIZADO SelectedMeusClientesItem
        {
            get
            {
                return _selectedClienteItem;
            }
            // A null value is ignored, so clearing the selection neither navigates nor forgets the
            // last chosen item.
            set
            {
                if (value != null)
                {
                    _selectedClienteItem = value;
                    NotifyPropertyChanged(@"SelectedMeusClientesItem");
                    ShowMensalistaDetails(_selectedClienteItem);
                }
            }
        }

        private string _searchText;
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                SearchUserText(_searchText);
                NotifyPropertyChanged(@"SearchText");
            }
        }
        /// <summary>
        /// Case-insensitive substring match on NOME_LOJA after trimming; for example "  Loja "
        /// becomes "loja" and matches "Minha LOJA Centro", while an empty or all-space text
        /// restores the full list.
        /// </summary>
        public void SearchUserText(string text)
        {
            if (AUTORIZADO_TEMP == null)
            {
                return;
            }
            string searchPhrase = text.ToLower().Trim();
            if (searchPhrase.Length > 0)
            {
                MeusClientesList = AUTORIZADO_TEMP.Where(x => (x.NOME_LOJA.ToLower().Contains(searchPhrase))).ToList();
            }
            else
            {
                MeusClientesList = AUTORIZADO_TEMP;
            }
        }
        private string _email;
        /// <summary>
        /// Email used by the login commands; setting it raises a change notification so the bound
        /// entry stays in sync.
        /// </summary>
        public string EMAIL_LOGIN
        {
            get { return _email; }
            set
            {
                _email = value;
                NotifyPropertyChanged("EMAIL_LOGIN");
            }
        }
        private string _senha;
        /// <summary>
        /// Password for new logins; the block and release commands copy it into their lookup
        /// object, but only the email identifies the login.
        /// </summary>
        public string SENHA_LOGIN
        {
            get { return _senha; }
            set
            {
                _senha = value;
                NotifyPropertyChanged("SENHA_LOGIN");
            }
        }
    }
}
