/*
 * Shared base for the agreement screens: it exposes the fields of _convenio as bindable
 * properties, raises PropertyChanged by name after each write, and carries the busy and
 * loading-message state for the overlay. Setting CEP to a nine-character value starts ProcuraCEP,
 * which fills the address back through the same properties. The four public fields are shared
 * state that derived classes fill in.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using aldeVio.Models;
using aldeVio.Services.CEP;
using aldeVio.Services.Convenios;
using aldeVio.Validator.Convenios;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Convenios
{
    /// <summary>
    /// Shared state for the agreement (convênio) screens. Each field property reads and writes
    /// _convenio, which a derived constructor must set before any binding. Text setters convert to
    /// upper case and expect a non-null value.
    /// </summary>
    public class BaseConvenioViewModel : INotifyPropertyChanged
    {
        #region "VAR"

        /// <summary>
        /// These are public fields, not properties, so reassigning one raises no notification;
        /// replacing _convenio does not refresh fields already bound.
        /// </summary>
        public TAB_CONVENIO _convenio;

        public INavigation _navigation;

        public ConvenioValidador _convenioValidator;

        public IConvenioRepository _convenioRepository;

        private string loadingMessage;
        private bool isbusy;
        private bool _habCep;
        /// <summary>
        /// TAB_CONVENIO has no field for it, so the choice lives only on the screen.
        /// </summary>
        private bool _imprimeCampoAssinatura;
        private List<TAB_CONVENIO> _convenioList;

        #endregion

        #region"PROPERTIES"

        public string LoadingMessage
        {
            get { return loadingMessage; }
            set
            {
                loadingMessage = value;
                // The literal must match the property name for a binding to refresh.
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

        // CPF_CNPJ: kept as typed (digits only), as the receipts and debits key on it.
        public string CPF_CNPJ
        {
            get { return _convenio.CPF_CNPJ; }
            set
            {
                // Unlike the other text setters, this one neither upper-cases nor rejects null.
                _convenio.CPF_CNPJ = value;
                NotifyPropertyChanged("CPF_CNPJ");
            }
        }

        // NOME
        public string NOME
        {
            get { return _convenio.NOME; }
            set
            {
                _convenio.NOME = value.ToUpper();
                NotifyPropertyChanged("NOME");
            }
        }

        // RUA
        public string RUA
        {
            get { return _convenio.RUA; }
            set
            {
                _convenio.RUA = value.ToUpper();
                NotifyPropertyChanged("RUA");
            }
        }

        // NUMERO
        public string NUMERO
        {
            get { return _convenio.NUMERO; }
            set
            {
                // NUMERO and TELEFONE are upper-cased too, which only affects any letters in them.
                _convenio.NUMERO = value.ToUpper();
                NotifyPropertyChanged("NUMERO");
            }
        }

        // COMPLEMENTO
        public string COMPLEMENTO
        {
            get { return _convenio.COMPLEMENTO; }
            set
            {
                _convenio.COMPLEMENTO = value.ToUpper();
                NotifyPropertyChanged("COMPLEMENTO");
            }
        }

        // TELEFONE
        public string TELEFONE
        {
            get { return _convenio.TELEFONE; }
            set
            {
                _convenio.TELEFONE = value.ToUpper();
                NotifyPropertyChanged("TELEFONE");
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

        public bool IMPRIME_CAMPO_ASSINATURA
        {
            get => _imprimeCampoAssinatura;

            set
            {
                _imprimeCampoAssinatura = value;
                NotifyPropertyChanged("IMPRIME_CAMPO_ASSINATURA");
            }
        }

        public string CEP
        {
            get { return _convenio.CEP; }
            set
            {
                // The value is stored as typed; no digits-only or mask check is done.
                _convenio.CEP = value;
                NotifyPropertyChanged("CEP");

                var XCEP = CEP;

                // Only a length of 9, as in a masked code like 01310-100, starts the lookup; 8
                // bare digits do not, and a null value would throw at this length check.
                if (XCEP.Length == 9)
                {
                    // Called without await: the setter returns at once and the lookup finishes
                    // later on its own.
                    ProcuraCEP(_convenio.CEP);
                }
            }
        }

        /// <summary>
        /// Fire-and-forget lookup, as on the client screens. Toggling HABILITA_CEP briefly disables
        /// the field, dropping focus so the typed code is committed. RUA and COMPLEMENTO are
        /// overwritten on success, and RUA is cleared on failure.
        /// </summary>
        public async void ProcuraCEP(string BCEP)
        {
            HABILITA_CEP = false;
            await Task.Delay(100).ConfigureAwait(true);
            HABILITA_CEP = true;

            // Busy is set only after the toggle, so the overlay is not shown for the first 100 ms.
            IsBusy = true;

            LoadingMessage = "Pesquisando";

            await Task.Delay(App.DelayIsBusy);

            TAB_CEP DADOS_CEP = new TAB_CEP();

            CEPRepository PESQUISACEP = new CEPRepository();

            DADOS_CEP = await PESQUISACEP.BuscaCEP(BCEP);

            var x = DADOS_CEP.ENDERECO;

            // Only a non-empty ENDERECO in the repository result counts as found.
            if (!string.IsNullOrEmpty(x))
            {
                // Going through the RUA and COMPLEMENTO properties upper-cases the values, so a
                // null COMPLEMENTO from the lookup would throw in its setter.
                RUA = DADOS_CEP.ENDERECO;
                COMPLEMENTO = DADOS_CEP.COMPLEMENTO;
                NotifyPropertyChanged("RUA");

                // The number is not part of the lookup, so the user is reminded to type it while
                // it is still empty.
                if (string.IsNullOrEmpty(NUMERO))
                {
                    await Application.Current.MainPage.DisplayAlert("Aviso!", "Informar NÚMERO", "OK").ConfigureAwait(true);
                }
            }
            else
            {
                // On failure only RUA is cleared; COMPLEMENTO keeps whatever it held.
                RUA = string.Empty;
                NotifyPropertyChanged("RUA");
                await Application.Current.MainPage.DisplayAlert("Aviso!", "CEP não localizado.", "OK").ConfigureAwait(true);
            }

            IsBusy = false;
            LoadingMessage = string.Empty;
        }

        public List<TAB_CONVENIO> ConvenioList
        {
            get => _convenioList;

            set
            {
                _convenioList = value;
                NotifyPropertyChanged("ConvenioList");
            }
        }

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the caller's name when no argument is given; the setters here
        /// all pass it explicitly.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null-conditional call skips raising the event when nothing is subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
