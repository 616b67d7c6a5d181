/*
 * Exposes a TAB_CLIENTE_RPS record held in _clienterps to data binding: each data property reads
 * and writes that record directly and raises PropertyChanged, and several setters force upper or
 * lower case. Setting cep to a nine-character value while numero is still empty starts ProcuraCEP.
 * ProcuraCEP looks the postal code up, fills the address fields through the same setters, resolves
 * codigoCidade from the city and state, and reports progress through IsBusy and LoadingMessage.
 * Derived view models must assign _clienterps before any property is read or set. After replacing
 * it they must raise the change notifications themselves, since no setter runs.
 */
using System;
using System.Threading.Tasks;
using aldeVio.Models;
using aldeVio.Services.CEP;
using aldeVio.Services.ClienteRPS;
using aldeVio.Services.IBGE;
using aldeVio.Services.Revendas;
using aldeVio.Utils;
using aldeVio.Validator.ClienteRPS;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace aldeVio.ViewModels.ClienteRPS
{
    public class BaseClienteRPSViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Backing record for every data property below. The getters read it live, so assigning a
        /// new object changes what a later read returns but raises no notification by itself.
        /// </summary>
        public TAB_CLIENTE_RPS _clienterps;
        public INavigation _navigation;
        public ClienteRPSValidador _clienterpsValidator;
        public IClienteRPSRepository _clienterpsRepository;
        public IRevendaRepository _revendaRepository;
        private string loadingMessage;
        /// <summary>
        /// Text shown with the busy state; ProcuraCEP sets it to "Pesquisando" while searching and
        /// clears it to empty when done.
        /// </summary>
        public string LoadingMessage
        {
            get => loadingMessage;
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged(nameof(LoadingMessage));
            }
        }
        private bool isbusy;
        public bool IsBusy
        {
            get => isbusy;
            set
            {
                isbusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }

        public string EMAIL_CONTATO
        {
            get => _clienterps.EMAIL_CONTATO;
            set
            {
                _clienterps.EMAIL_CONTATO = value.ToLower();
                NotifyPropertyChanged(nameof(EMAIL_CONTATO));
            }
        }
        public string EMAIL
        {
            get => _clienterps.EMAIL;
            set
            {
                _clienterps.EMAIL = value.ToLower();
                NotifyPropertyChanged(nameof(EMAIL));
            }
        }
        public string CELULAR
        {
            get => _clienterps.CELULAR;
            set
            {
                _clienterps.CELULAR = value;
                NotifyPropertyChanged(nameof(CELULAR));
            }
        }
        public string NOME_REVENDA
        {
            get => _clienterps.NOME_REVENDA;
            set
            {
                _clienterps.NOME_REVENDA = value;
                NotifyPropertyChanged(nameof(NOME_REVENDA));
            }
        }
        public int MENSALISTA_USA_LOJAS
        {
            get => _clienterps.MENSALISTA_USA_LOJAS;
            set
            {
                _clienterps.MENSALISTA_USA_LOJAS = value;
                NotifyPropertyChanged(nameof(MENSALISTA_USA_LOJAS));
            }
        }
        public bool USA_OPENALPR
        {
            get => _clienterps.USA_OPENALPR;
            set
            {
                _clienterps.USA_OPENALPR = value;
                NotifyPropertyChanged(nameof(USA_OPENALPR));
            }
        }
        /// <summary>
        /// NOME, DESCRICAO_SERVICO, MUNICIPIO and the address text fields (logradouro, numero,
        /// complemento, bairro, estado) are upper-cased on every set, e.g. typing centro stores
        /// CENTRO. CPF_CNPJ, IM, the codes, codigoCidade and cep are stored exactly as given.
        /// </summary>
        public string NOME
        {
            get => _clienterps.NOME;
            set
            {
                _clienterps.NOME = value.ToUpper();
                NotifyPropertyChanged(nameof(NOME));
            }
        }
        public string CPF_CNPJ
        {
            get => _clienterps.CPF_CNPJ;
            set
            {
                _clienterps.CPF_CNPJ = value;
                NotifyPropertyChanged(nameof(CPF_CNPJ));
            }
        }
        public string IM
        {
            get => _clienterps.IM;
            set
            {
                _clienterps.IM = value;
                NotifyPropertyChanged(nameof(IM));
            }
        }
        public string COD_SERVICO
        {
            get => _clienterps.COD_SERVICO;
            set
            {
                _clienterps.COD_SERVICO = value;
                NotifyPropertyChanged(nameof(COD_SERVICO));
            }
        }
        public string DESCRICAO_SERVICO
        {
            get => _clienterps.DESCRICAO_SERVICO;
            set
            {
                _clienterps.DESCRICAO_SERVICO = value.ToUpper();
                NotifyPropertyChanged(nameof(DESCRICAO_SERVICO));
            }
        }
        public string COD_TRIB_MUNICIPIO
        {
            get => _clienterps.COD_TRIB_MUNICIPIO;
            set
            {
                _clienterps.COD_TRIB_MUNICIPIO = value;
                NotifyPropertyChanged(nameof(COD_TRIB_MUNICIPIO));
            }
        }
        public string CNAE
        {
            get => _clienterps.CNAE;
            set
            {
                _clienterps.CNAE = value;
                NotifyPropertyChanged(nameof(CNAE));
            }
        }
        public string MUNICIPIO
        {
            get => _clienterps.MUNICIPIO;
            set
            {
                _clienterps.MUNICIPIO = value.ToUpper();
                NotifyPropertyChanged(nameof(MUNICIPIO));
            }
        }
        public decimal IMPOSTO
        {
            get => _clienterps.IMPOSTO;
            set
            {
                _clienterps.IMPOSTO = value;
                NotifyPropertyChanged(nameof(IMPOSTO));
            }
        }
        public int ISS_RETIDO
        {
            get => _clienterps.ISS_RETIDO;
            set
            {
                _clienterps.ISS_RETIDO = value;
                NotifyPropertyChanged(nameof(ISS_RETIDO));
            }
        }
        public int INCENTIVO_CULTURAL
        {
            get => _clienterps.INCENTIVO_CULTURAL;
            set
            {
                _clienterps.INCENTIVO_CULTURAL = value;
                NotifyPropertyChanged(nameof(INCENTIVO_CULTURAL));
            }
        }
        public int REGIME_TRIBUTACAO
        {
            get => _clienterps.REGIME_TRIBUTACAO;
            set
            {
                _clienterps.REGIME_TRIBUTACAO = value;
                NotifyPropertyChanged(nameof(REGIME_TRIBUTACAO));
            }
        }

        public int REGIME_TRIBUTACAO_ESPECIAL
        {
            get => _clienterps.REGIME_TRIBUTACAO_ESPECIAL;
            set
            {
                _clienterps.REGIME_TRIBUTACAO_ESPECIAL = value;
                NotifyPropertyChanged(nameof(REGIME_TRIBUTACAO_ESPECIAL));
            }
        }
        public int PRODUCAO_TESTE
        {
            get => _clienterps.PRODUCAO_TESTE;
            set
            {
                _clienterps.PRODUCAO_TESTE = value;
                NotifyPropertyChanged(nameof(PRODUCAO_TESTE));
            }

        }
        public int TEMPO_ENVIAR
        {
            get => _clienterps.TEMPO_ENVIAR;
            set
            {
                _clienterps.TEMPO_ENVIAR = value;
                NotifyPropertyChanged(nameof(TEMPO_ENVIAR));
            }
        }
        public string TOKEN_TECNOSPEED
        {
            get => _clienterps.TOKEN_TECNOSPEED;
            set
            {
                _clienterps.TOKEN_TECNOSPEED = value;
                NotifyPropertyChanged(nameof(TOKEN_TECNOSPEED));
            }
        }
        public string logradouro
        {
            get => _clienterps.logradouro;
            set
            {
                _clienterps.logradouro = value.ToUpper();
                NotifyPropertyChanged(nameof(logradouro));
            }
        }
        public string numero
        {
            get => _clienterps.numero;
            set
            {
                _clienterps.numero = value.ToUpper();
                NotifyPropertyChanged(nameof(numero));
            }
        }
        public string complemento
        {
            get => _clienterps.complemento;
            set
            {
                _clienterps.complemento = value.ToUpper();
                NotifyPropertyChanged(nameof(complemento));
            }
        }
        public string bairro
        {
            get => _clienterps.bairro;
            set
            {
                _clienterps.bairro = value.ToUpper();
                NotifyPropertyChanged(nameof(bairro));
            }
        }
        public string codigoCidade
        {
            get => _clienterps.codigoCidade;
            set
            {
                _clienterps.codigoCidade = value;
                NotifyPropertyChanged(nameof(codigoCidade));
            }
        }
        public string estado
        {
            get => _clienterps.estado;
            set
            {
                _clienterps.estado = value.ToUpper();
                NotifyPropertyChanged(nameof(estado));
            }
        }
        /// <summary>
        /// Kept on the view model, not on the record, so loading or replacing _clienterps leaves it
        /// unchanged; ProcuraCEP drops it to false and then raises it back to true.
        /// </summary>
        private bool _habCep;
        public bool HABILITA_CEP
        {
            get => _habCep;
            set
            {
                _habCep = value;
                NotifyPropertyChanged(nameof(HABILITA_CEP));
            }
        }
        public string cep
        {
            get => _clienterps.cep;
            set
            {
                _clienterps.cep = value;
                NotifyPropertyChanged(nameof(cep));
                // The lookup fires only for a value of exactly nine characters and only while
                // numero is empty. Editing the postal code of an address that already has a number
                // therefore keeps the stored street, district and city. The call is not awaited,
                // so the setter returns before the lookup finishes.
                if (_clienterps.cep.Length == 9 && string.IsNullOrEmpty(_clienterps.numero))
                {
                    ProcuraCEP(_clienterps.cep);
                }
            }
        }
        /// <summary>
        /// Fills the address from a postal-code lookup. When the result has no ENDERECO, no record
        /// field changes and only the busy state is set and then reset.
        /// </summary>
        public async void ProcuraCEP(string BCEP)
        {
            // Bindings to HABILITA_CEP see two changes, false and then true after a 100 ms pause,
            // before the search starts.
            HABILITA_CEP = false;
            await Task.Delay(100).ConfigureAwait(true);
            HABILITA_CEP = true;
            IsBusy = true;
            LoadingMessage = "Pesquisando";
            // The pause of App.DelayIsBusy comes after the busy flag and message are set, so both
            // are already raised while it waits.
            await Task.Delay(App.DelayIsBusy);
            TAB_CEP retorno = new TAB_CEP();
            CEPRepository _repositoryCEP = new CEPRepository();
            retorno = await _repositoryCEP.BuscaCEP(BCEP).ConfigureAwait(true);
            // An empty ENDERECO counts as not found, and every address field keeps its current
            // value.
            if (!string.IsNullOrEmpty(retorno.ENDERECO))
            {
                // Each value passes through its property setter, which raises the change and
                // upper-cases again. Accents are stripped first with RemoverAcentuacao, except for
                // the state, which is taken from UF as is.
                logradouro = formatar_string.RemoverAcentuacao(retorno.ENDERECO).ToUpper();
                bairro = formatar_string.RemoverAcentuacao(retorno.BAIRRO).ToUpper();
                estado = retorno.UF.ToUpper();
                complemento = formatar_string.RemoverAcentuacao(retorno.COMPLEMENTO).ToUpper();
                MUNICIPIO = formatar_string.RemoverAcentuacao(retorno.CIDADE).ToUpper();

                IbgeRepository ibgeRepository = new IbgeRepository();
                TAB_IBGE IBGE = new TAB_IBGE();
                // The code lookup uses the city and state just written, so it searches with their
                // accent-free upper-case forms. codigoCidade is replaced only when the result
                // carries an Id; otherwise it keeps its previous value.
                IBGE.CIDADE = MUNICIPIO;
                IBGE.UF = estado;
                IBGE = await ibgeRepository.ProcuraCodigoIbge(IBGE);
                if (!string.IsNullOrEmpty(IBGE.Id))
                {
                    codigoCidade = IBGE.CODIGO.ToString();
                }
                NotifyPropertyChanged(nameof(logradouro));
                // The alert is awaited before the busy state clears, so IsBusy stays true until
                // the user dismisses it. When the cep setter started the lookup, numero was empty
                // at that moment, so the prompt normally appears.
                if (string.IsNullOrEmpty(numero))
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Aviso!", "Informar NÚMERO", "OK").ConfigureAwait(true);
                }
            }
            // Reached whether or not the postal code was found.
            IsBusy = false;
            LoadingMessage = string.Empty;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Derived classes call this with explicit nameof values. The CallerMemberName default
        /// supplies the calling member's name only when no argument is passed.
        /// </summary>
        protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
