/*
 * Drives a screen that loads, edits and saves one TAB_CLIENTE_RPS record on top of the binding
 * properties of its base class. The load command fetches the stored record, or creates a default
 * one, and keeps a clone in App.CLIENTERPS. It then trims the text fields in place and
 * re-announces every property, because _clienterps is replaced without going through the setters.
 * The update command normalises the text, validates it with ClienteRPSValidador, marks the
 * authorized account as unlocked when it is not yet, saves the record, stores it in App.CLIENTERPS
 * and pops the page. Both commands use IsBusy as a guard. Pega_Autorizado separately posts a JSON
 * query for an authorized record to a server and returns the reply.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using FluentValidation.Results;
using aldeVio.Helpers;
using aldeVio.Models;
using aldeVio.Services.Autorizado;
using aldeVio.Services.ClienteRPS;
using aldeVio.Services.Revendas;
using aldeVio.Utils;
using aldeVio.Validator.ClienteRPS;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace aldeVio.ViewModels.ClienteRPS
{
    internal class DetalheClienteRPSViewModel : BaseClienteRPSViewModel
    {
        /// <summary>
        /// Set only in the first-unlock branch of the update, where it starts as App.AUTORIZADO
        /// itself and is then replaced by the repository's return value.
        /// </summary>
        private TAB_AUTORIZADO AUTORIZADO;
        public ICommand UpdateClienteRPSCommand { get; private set; }
        public ICommand LoadClienteRPSCommand { get; private set; }
        public ICommand VerificarOperadoraCommand { get; private set; }
        public ICommand BACKTOHOME { get; private set; }
        /// <summary>
        /// Starts from a blank record keyed by the authorized account's CPF_CNPJ, so bindings have
        /// an object to read before the load command replaces it.
        /// </summary>
        public DetalheClienteRPSViewModel(INavigation navigation)
        {

            _navigation = navigation;
            _clienterpsValidator = new ClienteRPSValidador();
            _clienterps = new TAB_CLIENTE_RPS();
            _clienterps.IDENTIFICADOR = App.AUTORIZADO.CPF_CNPJ;
            // IDENTIFICADOR is always set, but CPF_CNPJ is pre-filled only when the authorized
            // account's value is non-empty.
            if (App.AUTORIZADO.CPF_CNPJ.Length > 0) _clienterps.CPF_CNPJ = App.AUTORIZADO.CPF_CNPJ;
            _clienterpsRepository = new ClienteRPSRepository();
            _revendaRepository = new RevendaRepository();
            UpdateClienteRPSCommand = new Command(async () => await UpdateClienteRPS().ConfigureAwait(true));
            LoadClienteRPSCommand = new Command(async () => await ExecuteLoadClienteRPSCommandAsync().ConfigureAwait(true));
            VerificarOperadoraCommand = new Command(async () => ExecuteLoadVerificarOperadoraCommand());
            BACKTOHOME = new Command(() => VoltarInicio());
            // Going through the setter makes these start values raise change notifications;
            // HABILITA_CEP starts as true.
            PRODUCAO_TESTE = 0;
            HABILITA_CEP = true;
        }
        private void VoltarInicio()
        {
            // While a load or save is running, the back command does nothing.
            if (!IsBusy)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }
        private void ExecuteLoadVerificarOperadoraCommand()
        {
            // Opens a fixed documentation page in the system's preferred browser; the returned
            // task is not awaited.
            Browser.OpenAsync("https://atendimento.tecnospeed.com.br/hc/pt-br/articles/360007587853-Documenta%C3%A7%C3%A3o-base-dos-padr%C3%B5es-homologados-pela-Tecnospeed", BrowserLaunchMode.SystemPreferred);
        }
        private async Task ExecuteLoadClienteRPSCommandAsync()
        {
            try
            {
                // Returning here still runs finally, which clears IsBusy and LoadingMessage even
                // though this call did not set them.
                if (IsBusy) return;
                IsBusy = true;
                LoadingMessage = "Carregando...";
                await Task.Delay(App.DelayIsBusy);
                TAB_CLIENTE_RPS listaInformacaoTask = await _clienterpsRepository.GetClienteRPS().ConfigureAwait(true);
                TAB_CLIENTE_RPS retorno = listaInformacaoTask;
                // An empty IDENTIFICADOR means no record was stored, so the repository creates a
                // default record and it is used instead.
                if (string.IsNullOrEmpty(retorno.IDENTIFICADOR))
                {
                    listaInformacaoTask = await _clienterpsRepository.CriaPadraoClienteRPS().ConfigureAwait(true);
                    retorno = listaInformacaoTask;
                    _clienterps = listaInformacaoTask;
                }
                else
                {
                    // In both branches retorno and _clienterps end up as the same object, so the
                    // trimming below changes the bound record.
                    _clienterps = retorno;
                }
                // The clone is taken before trimming, so App.CLIENTERPS keeps the values exactly
                // as read, e.g. a NOME read as " LOJA " stays padded there while the form shows
                // "LOJA".
                App.CLIENTERPS = (TAB_CLIENTE_RPS)retorno.Clone();
                // Each field is trimmed only when it is not null or empty, so null fields stay
                // null. The writes go straight to the record and skip the setters' case changes.
                if (!string.IsNullOrEmpty(retorno.CPF_CNPJ)) retorno.CPF_CNPJ = retorno.CPF_CNPJ.Trim();
                if (!string.IsNullOrEmpty(retorno.NOME)) retorno.NOME = retorno.NOME.Trim();
                if (!string.IsNullOrEmpty(retorno.IM)) retorno.IM = retorno.IM.Trim();
                if (!string.IsNullOrEmpty(retorno.COD_SERVICO)) retorno.COD_SERVICO = retorno.COD_SERVICO.Trim();
                if (!string.IsNullOrEmpty(retorno.DESCRICAO_SERVICO)) retorno.DESCRICAO_SERVICO = retorno.DESCRICAO_SERVICO.Trim();
                if (!string.IsNullOrEmpty(retorno.COD_TRIB_MUNICIPIO)) retorno.COD_TRIB_MUNICIPIO = retorno.COD_TRIB_MUNICIPIO.Trim();
                if (!string.IsNullOrEmpty(retorno.CNAE)) retorno.CNAE = retorno.CNAE.Trim();
                if (!string.IsNullOrEmpty(retorno.MUNICIPIO)) retorno.MUNICIPIO = retorno.MUNICIPIO.Trim();

                if (!string.IsNullOrEmpty(retorno.EMAIL)) retorno.EMAIL = retorno.EMAIL.Trim();
                if (!string.IsNullOrEmpty(retorno.EMAIL_CONTATO)) retorno.EMAIL_CONTATO = retorno.EMAIL_CONTATO.Trim();
                if (!string.IsNullOrEmpty(retorno.TOKEN_TECNOSPEED)) retorno.TOKEN_TECNOSPEED = retorno.TOKEN_TECNOSPEED.Trim();
                if (!string.IsNullOrEmpty(retorno.CELULAR)) retorno.CELULAR = retorno.CELULAR.Trim();


                if (!string.IsNullOrEmpty(retorno.logradouro)) retorno.logradouro = retorno.logradouro.Trim();
                if (!string.IsNullOrEmpty(retorno.numero)) retorno.numero = retorno.numero.Trim();
                if (!string.IsNullOrEmpty(retorno.complemento)) retorno.complemento = retorno.complemento.Trim();
                if (!string.IsNullOrEmpty(retorno.bairro)) retorno.bairro = retorno.bairro.Trim();
                if (!string.IsNullOrEmpty(retorno.codigoCidade)) retorno.codigoCidade = retorno.codigoCidade.Trim();
                if (!string.IsNullOrEmpty(retorno.estado)) retorno.estado = retorno.estado.Trim();
                if (!string.IsNullOrEmpty(retorno.cep)) retorno.cep = retorno.cep.Trim();


                // Needed because _clienterps was swapped and trimmed without any setter running. A
                // property added to the base class must be listed here too, or its view keeps the
                // old value. Raising cep this way does not run its setter, so a load never starts
                // a postal-code lookup.
                NotifyPropertyChanged(nameof(EMAIL));
                NotifyPropertyChanged(nameof(EMAIL_CONTATO));
                NotifyPropertyChanged(nameof(NOME));
                NotifyPropertyChanged(nameof(CPF_CNPJ));
                NotifyPropertyChanged(nameof(CELULAR));
                NotifyPropertyChanged(nameof(IM));
                NotifyPropertyChanged(nameof(COD_SERVICO));
                NotifyPropertyChanged(nameof(DESCRICAO_SERVICO));
                NotifyPropertyChanged(nameof(COD_TRIB_MUNICIPIO));
                NotifyPropertyChanged(nameof(CNAE));
                NotifyPropertyChanged(nameof(MUNICIPIO));
                NotifyPropertyChanged(nameof(IMPOSTO));
                NotifyPropertyChanged(nameof(ISS_RETIDO));
                NotifyPropertyChanged(nameof(INCENTIVO_CULTURAL));
                NotifyPropertyChanged(nameof(PRODUCAO_TESTE));
                NotifyPropertyChanged(nameof(TEMPO_ENVIAR));
                NotifyPropertyChanged(nameof(TOKEN_TECNOSPEED));
                NotifyPropertyChanged(nameof(NOME_REVENDA));
                NotifyPropertyChanged(nameof(MENSALISTA_USA_LOJAS));
                NotifyPropertyChanged(nameof(USA_OPENALPR));
                NotifyPropertyChanged(nameof(REGIME_TRIBUTACAO));
                NotifyPropertyChanged(nameof(REGIME_TRIBUTACAO_ESPECIAL));
                NotifyPropertyChanged(nameof(logradouro));
                NotifyPropertyChanged(nameof(numero));
                NotifyPropertyChanged(nameof(complemento));
                NotifyPropertyChanged(nameof(bairro));
                NotifyPropertyChanged(nameof(codigoCidade));
                NotifyPropertyChanged(nameof(estado));
                NotifyPropertyChanged(nameof(cep));
            }
            catch (Exception e)
            {
                e.ToString();
                // Any failure during the load shows one fixed alert; the exception text is not
                // displayed.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !", "ExecuteLoadClienteRPS", "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
                LoadingMessage = string.Empty;
                // The short pause runs after the busy state is cleared, on every exit path
                // including the early return.
                await Task.Delay(30).ConfigureAwait(true);
            }
        }

        private async Task UpdateClienteRPS()
        {
            try
            {
                // As in the load, this early return still runs finally, which clears IsBusy.
                if (IsBusy) return;

                // These writes bypass the setters, so the view gets no notification of the
                // normalised values; the validator checks the accent-stripped, trimmed, lower-case
                // email text.
                _clienterps.NOME = formatar_string.RemoverAcentuacao(_clienterps.NOME).Trim();
                _clienterps.MUNICIPIO = formatar_string.RemoverAcentuacao(_clienterps.MUNICIPIO).Trim();
                _clienterps.DESCRICAO_SERVICO = formatar_string.RemoverAcentuacao(_clienterps.DESCRICAO_SERVICO).Trim();
                _clienterps.EMAIL = formatar_string.RemoverAcentuacao(_clienterps.EMAIL).Trim();
                _clienterps.EMAIL = _clienterps.EMAIL.ToLower();
                _clienterps.EMAIL_CONTATO = formatar_string.RemoverAcentuacao(_clienterps.EMAIL_CONTATO).Trim();
                _clienterps.EMAIL_CONTATO = _clienterps.EMAIL_CONTATO.ToLower();
                _clienterps.estado = _clienterps.estado.ToUpper();

                ValidationResult results = _clienterpsValidator.Validate(_clienterps);
                if (results.IsValid)
                {
                    // CPF_CNPJ is replaced with the authorized account's value just before saving,
                    // whatever the form held.
                    _clienterps.CPF_CNPJ = App.AUTORIZADO.CPF_CNPJ;
                    // An empty DESBLOQUEADO_PELO_CNPJ means the account has not been unlocked.
                    // This branch writes fixed unlock values and ATIVO, then saves the account
                    // through the authorized repository. Because AUTORIZADO starts as
                    // App.AUTORIZADO itself, those fields stay on App.AUTORIZADO, so a second save
                    // in the same session skips the branch.
                    if (string.IsNullOrEmpty(App.AUTORIZADO.DESBLOQUEADO_PELO_CNPJ))
                    {
                        AUTORIZADO = App.AUTORIZADO;
                        AUTORIZADO.DATA_DESBLOQUEADO = DateTime.Now;
                        AUTORIZADO.DESBLOQUEADO_PELO_CNPJ = "00000000000000";
                        AUTORIZADO.DESBLOQUEADO_PELO_NOME = "";
                        AUTORIZADO.DESBLOQUEADO_PELO_SERIAL = "0000000000000000";
                        AUTORIZADO.NOME_REVENDA_DESBLOQUEOU = "lordaFen";
                        AUTORIZADO.ATIVO = true;
                        IAutorizadoRepository _repostioryAUTORIZADO = new AutorizadoRepository();
                        TAB_AUTORIZADO AUTORIZADOTEMP = await _repostioryAUTORIZADO.UpdateAutorizado(AUTORIZADO).ConfigureAwait(true);
                        AUTORIZADO = AUTORIZADOTEMP;
                        // NOME_REVENDA is set on the client record only on this first-unlock path.
                        _clienterps.NOME_REVENDA = "lordaFen";
                    }

                    // IsBusy is raised only after validation and the account update. From here
                    // until finally it blocks the load, update and back commands.
                    LoadingMessage = "Alterando...";
                    IsBusy = true;
                    await Task.Delay(App.DelayIsBusy);
                    // App.CLIENTERPS is assigned _clienterps directly here, whereas the load
                    // stores a Clone. If the save then throws, the page stays open and the generic
                    // alert appears.
                    App.CLIENTERPS = _clienterps;
                    await _clienterpsRepository.UpdateClienteRPS(_clienterps).ConfigureAwait(true);
                    // The page is popped only after the save has completed.
                    await _navigation.PopAsync().ConfigureAwait(true);
                }
                else
                {
                    // This branch runs only when validation failed, so the message lists each
                    // validation error on its own line.
                    var errorMsg = results.IsValid
                    ? "Success!"
                    : string.Join(Environment.NewLine, results.Errors);
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Atualizar Cliente", errorMsg, "Ok").ConfigureAwait(true);
                }
            }
            catch
            {
                // Any exception in normalisation, the account update or the save ends here with a
                // fixed alert, and the page stays open.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Erro !", "UpdateClienteRPS", "OK").ConfigureAwait(true);
            }
            finally
            {
                LoadingMessage = string.Empty;
                IsBusy = false;
                await Task.Delay(30).ConfigureAwait(true);
            }
        }
        /// <summary>
        /// Builds a query TAB_AUTORIZADO for the given CPF/CNPJ with fixed default fields. It posts
        /// the query as indented JSON to the address from Nuvem.Url, after the server-update check,
        /// and returns the deserialised reply. A non-success status returns null.
        /// </summary>
        public async Task<TAB_AUTORIZADO> Pega_Autorizado(string PROCURA_CNPJ)
        {
            DatabaseHelper databaseHelper = new DatabaseHelper();
            await databaseHelper.Verifica_Atualizando_Servidor().ConfigureAwait(true);
            var SERVERDATA = aldeVio.Helpers.Nuvem.Url("http://nfse-server.example/GetAutorizado");
            TAB_AUTORIZADO TEMPDATA = new TAB_AUTORIZADO();
            TEMPDATA.CPF_CNPJ = PROCURA_CNPJ;
            TEMPDATA.NUMERO_LOJA = 1;
            TEMPDATA.ATIVO = false;
            TEMPDATA.BLOQUEADO_PAGAMENTO = false;
            TEMPDATA.DATA_INCLUIDO = DateTime.Now;
            TEMPDATA.DATA_ULTIMO_ACESSO = DateTime.Now;
            TEMPDATA.DATA_VALIDADE = DateTime.Now;
            TEMPDATA.NOME_LOJA = "";
            TEMPDATA.PERMITE_VER_LOJAS = 1;
            // SERIAL_APARELHO carries the searched CPF/CNPJ too.
            TEMPDATA.SERIAL_APARELHO = PROCURA_CNPJ;
            TEMPDATA.SOLICITADO_POR = "";
            TEMPDATA.SOU_REVENDA = true;
            TEMPDATA.DESBLOQUEADO_PELO_CNPJ = "";
            TEMPDATA.DESBLOQUEADO_PELO_NOME = "";
            TEMPDATA.DESBLOQUEADO_PELO_SERIAL = "";
            TEMPDATA.NOME_REVENDA_DESBLOQUEOU = "";
            TEMPDATA.DATA_DESBLOQUEADO = DateTime.Now;
            // DateTimeZoneHandling.Unspecified writes the DateTime.Now values with no zone offset.
            var content = new System.Net.Http.StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(TEMPDATA, Formatting.Indented, new JsonSerializerSettings
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Unspecified
            }), System.Text.Encoding.UTF8, "application/json");
            var httpClient = new System.Net.Http.HttpClient();
            System.Net.Http.HttpResponseMessage response = await httpClient.PostAsync(SERVERDATA, content).ConfigureAwait(true);
            if (response.IsSuccessStatusCode)
            {
                // On success the reply replaces the query record entirely; a body that
                // deserialises to null makes the method return null too.
                string apiResponse = response.Content.ReadAsStringAsync().Result;
                TEMPDATA = JsonConvert.DeserializeObject<TAB_AUTORIZADO>(apiResponse);
            }
            else
            {
                response.Content.ReadAsStringAsync().ConfigureAwait(true);
                return null;
            }
            return TEMPDATA;
        }
    }
}
