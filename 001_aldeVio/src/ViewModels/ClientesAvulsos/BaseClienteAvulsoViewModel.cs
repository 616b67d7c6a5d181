/*
 * Holds the shared state and bindings for the walk-in client screens. Each field property reads
 * and writes the single TAB_CLIENTES_AVULSOS in _clienteavulso, upper-casing text (except CEP) and
 * raising PropertyChanged, so a derived view model must assign _clienteavulso before any binding
 * reads it. Once a typed CPF/CNPJ reaches 11 or 14 digits and passes validation, it is
 * reformatted. A CEP of exactly 9 characters starts an address lookup that fills RUA and
 * COMPLEMENTO. IsBusy and LoadingMessage are the busy flags that these lookups and the derived
 * commands set and clear.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using aldeVio.Models;
using aldeVio.Services.CEP;
using aldeVio.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace aldeVio.ViewModels.ClientesAvulsos
{
    internal class BaseClienteAvulsoViewModel : INotifyPropertyChanged
    {
        #region "VAR"

        public TAB_CLIENTES_AVULSOS _clienteavulso;

        public INavigation _navigation;

        public Validator.ClienteAvulso.ClienteAvulsoValidador _clienteavulsoValidator;

        public Services.Clientes_Avulsos.IClientesAvulsosRepository _clienteavulsoRepository;

        private string loadingMessage;
        private bool isbusy;
        /// <summary>
        /// Set once the number has been formatted. Formata_cpfcnpj assigns CPF_CNPJ again, which
        /// re-enters this setter, and the flag stops that second pass from formatting again. It is
        /// cleared when fewer than 10 digits remain.
        /// </summary>
        private bool JA_FORMATADO;
        private bool _habCep;
        private List<TAB_CLIENTES_AVULSOS> _clienteaviulsoList;

        #endregion

        #region"PROPERTIES"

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

        // CPF_CNPJ
        public string CPF_CNPJ
        {
            get { return _clienteavulso.CPF_CNPJ; }
            set
            {
                // value must be non-null because ToUpper is called on it; the same holds for NOME,
                // RUA, NUMERO, COMPLEMENTO and TELEFOME.
                _clienteavulso.CPF_CNPJ = value.ToUpper();
                NotifyPropertyChanged("CPF_CNPJ");

                // Digits are counted rather than characters, so a formatted value still yields 11
                // or 14. Example: typing 12345678909 gives 11 digits; with JA_FORMATADO false,
                // Formata_cpfcnpj runs. If the CPF validates, the property is set to
                // 123.456.789-09, whose digits are still 11, but the flag is now true, so nothing
                // more happens.
                string VERIFICACAO = formatar_string.retira_so_numericos(CPF_CNPJ);

                if (VERIFICACAO.Length == 11 || VERIFICACAO.Length == 14)
                {
                    if (JA_FORMATADO == false)
                    {
                        Formata_cpfcnpj(VERIFICACAO);
                    }
                }

                // Exactly 10 digits neither formats nor resets the flag. Below 10, the next value
                // with 11 or 14 digits is formatted again.
                if (VERIFICACAO.Length < 10)
                {
                    JA_FORMATADO = false;
                }
            }
        }

        /// <summary>
        /// Runs as async void from the setter. A CPF or CNPJ that fails validation is left as
        /// typed, and the catch drops any exception so the value also stays unformatted.
        /// </summary>
        public async void Formata_cpfcnpj(string CPFCNPJ)
        {
            try
            {

                if (CPFCNPJ.Length == 11)
                {
                    if (Valida.ValidaCPF(CPFCNPJ))
                    {
                        // The flag is set before CPF_CNPJ is assigned because that assignment
                        // re-enters the setter.
                        JA_FORMATADO = true;
                        CPF_CNPJ = formatar_string.Formatar(CPFCNPJ, "###.###.###-##");
                    }

                }
                else if (CPFCNPJ.Length == 14)
                {
                    if (Valida.ValidaCNPJ(CPFCNPJ))
                    {
                        JA_FORMATADO = true;
                        CPF_CNPJ = formatar_string.Formatar(CPF_CNPJ, "##.###.###/####-##");
                    }
                }
            }
            catch
            {

            }
        }

        // NOME
        public string NOME
        {
            get { return _clienteavulso.NOME; }
            set
            {
                _clienteavulso.NOME = value.ToUpper();
                NotifyPropertyChanged("NOME");
            }
        }

        // RUA
        public string RUA
        {
            get { return _clienteavulso.RUA; }
            set
            {
                _clienteavulso.RUA = value.ToUpper();
                NotifyPropertyChanged("RUA");
            }
        }

        // NUMERO
        public string NUMERO
        {
            get { return _clienteavulso.NUMERO; }
            set
            {
                _clienteavulso.NUMERO = value.ToUpper();
                NotifyPropertyChanged("NUMERO");
            }
        }

        // COMPLEMENTO
        public string COMPLEMENTO
        {
            get { return _clienteavulso.COMPLEMENTO; }
            set
            {
                _clienteavulso.COMPLEMENTO = value.ToUpper();
                NotifyPropertyChanged("COMPLEMENTO");
            }
        }


        public bool HABILITA_CEP
        {
            get => _habCep;

            set
            {
                _habCep = value;
                NotifyPropertyChanged("HABILITA_CEP");
            }
        }


        public string CEP
        {
            get { return _clienteavulso.CEP; }
            set
            {
                _clienteavulso.CEP = value;
                NotifyPropertyChanged("CEP");

                var XCEP = CEP;

                // The lookup starts only when the stored CEP has exactly 9 characters. value is
                // stored as given and must be non-null for this length check.
                if (XCEP.Length == 9)
                {
                    ProcuraCEP(_clienteavulso.CEP);

                }


            }
        }



        /// <summary>
        /// Started from the CEP setter without being awaited. IsBusy stays true from the start of
        /// the search until the end of this method.
        /// </summary>
        public async void ProcuraCEP(string BCEP)
        {

            // HABILITA_CEP is switched off and back on 100 ms later, which raises two change
            // notifications before the search begins.
            HABILITA_CEP = false;
            await Task.Delay(100).ConfigureAwait(true);
            HABILITA_CEP = true;

            IsBusy = true;

            LoadingMessage = "Pesquisando";
            
            await Task.Delay(App.DelayIsBusy);

            TAB_CEP DADOS_CEP = new TAB_CEP();

            CEPRepository PESQUISACEP = new CEPRepository();

            DADOS_CEP = await PESQUISACEP.BuscaCEP(BCEP);

            var x = DADOS_CEP.ENDERECO;


            // A null or empty ENDERECO counts as not found: RUA is cleared and an alert is shown.
            // Otherwise RUA and COMPLEMENTO are overwritten, and NUMERO is requested if it is
            // still empty.
            if (!string.IsNullOrEmpty(x))
            {
                RUA = DADOS_CEP.ENDERECO;
                COMPLEMENTO = DADOS_CEP.COMPLEMENTO;
                NotifyPropertyChanged("RUA");
                
                if (string.IsNullOrEmpty(NUMERO))
                {
                    await Application.Current.MainPage.DisplayAlert("Aviso!", "Informar NÚMERO", "OK").ConfigureAwait(true);
                }

            }
            else
            {
                RUA = string.Empty;
                NotifyPropertyChanged("RUA");
                await Application.Current.MainPage.DisplayAlert("Aviso!", "CEP não localizado.", "OK").ConfigureAwait(true);
            }

            IsBusy = false;
            LoadingMessage = string.Empty;

        }


        // TELEFOME
        public string TELEFOME
        {
            get { return _clienteavulso.TELEFOME; }
            set
            {
                _clienteavulso.TELEFOME = value.ToUpper();
                NotifyPropertyChanged("TELEFOME");
            }
        }








        public List<TAB_CLIENTES_AVULSOS> ClienteAvulsoList
        {
            get => _clienteaviulsoList;

            set
            {
                _clienteaviulsoList = value;
                NotifyPropertyChanged("ClienteAvulsoList");
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the caller's name when no argument is passed; every setter
        /// here passes its name explicitly.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
