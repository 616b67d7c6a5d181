/*
 * Base view model that exposes each field of one TAB_SENHAS record as a bindable property, reading
 * and writing straight through the _senha instance instead of keeping copies. A derived view model
 * creates _senha and assigns the navigation, validator and repository fields, and may later
 * replace _senha with a loaded record. Because the getters read _senha directly, such a
 * replacement changes what every property returns but raises no event by itself, so the code that
 * replaces it must notify each property name. LoadingMessage and IsBusy are the only properties
 * with their own backing fields.
 */
using FluentValidation.Results;
using aldeVio.Models;
using aldeVio.Services.Senhas;
using aldeVio.Validator.Senhas;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Senhas
{
    public class BaseSenhaViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Must be non-null before any record property is read or set, since each getter and setter
        /// dereferences it.
        /// </summary>
        public TAB_SENHAS _senha;
        public INavigation _navigation;
        public SenhaValidador _senhaValidator;
        public ISenhaRepository _senhaRepository;
        string loadingMessage;
        bool isbusy;

        #region Properties

        /// <summary>
        /// Text shown alongside the busy state; derived view models set it before starting work and
        /// clear it to an empty string in their finally blocks.
        /// </summary>
        public string LoadingMessage
        {
            get
            {
                return loadingMessage;
            }
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged(nameof(LoadingMessage));
            }
        }
        /// <summary>
        /// Serves as a re-entrancy guard as well as UI state: derived commands return at once when
        /// it is already true, so a second tap while work runs is ignored.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return isbusy;
            }
            set
            {
                isbusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }

        /// <summary>
        /// SENHA_MESTRE and SENHA_SUPERVISOR_1 through SENHA_SUPERVISOR_6 are text pass-throughs.
        /// Each setter writes into the record before notifying, so a handler that reads the
        /// property back sees the new value.
        /// </summary>
        public string SENHA_MESTRE
        {
            get { return _senha.SENHA_MESTRE; }
            set
            {
                _senha.SENHA_MESTRE = value;
                NotifyPropertyChanged(nameof(SENHA_MESTRE));
            }
        }
        public string SENHA_SUPERVISOR_1
        {
            get { return _senha.SENHA_SUPERVISOR_1; }
            set
            {
                _senha.SENHA_SUPERVISOR_1 = value;
                NotifyPropertyChanged(nameof(SENHA_SUPERVISOR_1));
            }
        }
        public string SENHA_SUPERVISOR_2
        {
            get { return _senha.SENHA_SUPERVISOR_2; }
            set
            {
                _senha.SENHA_SUPERVISOR_2 = value;
                NotifyPropertyChanged(nameof(SENHA_SUPERVISOR_2));
            }
        }
        public string SENHA_SUPERVISOR_3
        {
            get { return _senha.SENHA_SUPERVISOR_3; }
            set
            {
                _senha.SENHA_SUPERVISOR_3 = value;
                NotifyPropertyChanged(nameof(SENHA_SUPERVISOR_3));
            }
        }
        public string SENHA_SUPERVISOR_4
        {
            get { return _senha.SENHA_SUPERVISOR_4; }
            set
            {
                _senha.SENHA_SUPERVISOR_4 = value;
                NotifyPropertyChanged(nameof(SENHA_SUPERVISOR_4));
            }
        }
        public string SENHA_SUPERVISOR_5
        {
            get { return _senha.SENHA_SUPERVISOR_5; }
            set
            {
                _senha.SENHA_SUPERVISOR_5 = value;
                NotifyPropertyChanged(nameof(SENHA_SUPERVISOR_5));
            }
        }
        public string SENHA_SUPERVISOR_6
        {
            get { return _senha.SENHA_SUPERVISOR_6; }
            set
            {
                _senha.SENHA_SUPERVISOR_6 = value;
                NotifyPropertyChanged(nameof(SENHA_SUPERVISOR_6));
            }
        }
        /// <summary>
        /// From here on, eleven integer pass-throughs hold whatever int the binding supplies, with
        /// no range check in this class; SenhaValidador is run on the whole record before a save.
        /// </summary>
        public int SENHA_RELATORIOS
        {
            get { return _senha.SENHA_RELATORIOS; }
            set
            {
                _senha.SENHA_RELATORIOS = value;
                NotifyPropertyChanged(nameof(SENHA_RELATORIOS));
            }
        }
        public int SENHA_TECLA_PROG
        {
            get { return _senha.SENHA_TECLA_PROG; }
            set
            {
                _senha.SENHA_TECLA_PROG = value;
                NotifyPropertyChanged(nameof(SENHA_TECLA_PROG));
            }
        }
        public int SENHA_TECLA_CAN
        {
            get { return _senha.SENHA_TECLA_CAN; }
            set
            {
                _senha.SENHA_TECLA_CAN = value;
                NotifyPropertyChanged(nameof(SENHA_TECLA_CAN));
            }
        }
        public int SENHA_TECLA_RECEBE
        {
            get { return _senha.SENHA_TECLA_RECEBE; }
            set
            {
                _senha.SENHA_TECLA_RECEBE = value;
                NotifyPropertyChanged(nameof(SENHA_TECLA_RECEBE));
            }
        }
        public int SENHA_TECLA_PAG
        {
            get { return _senha.SENHA_TECLA_PAG; }
            set
            {
                _senha.SENHA_TECLA_PAG= value;
                NotifyPropertyChanged(nameof(SENHA_TECLA_PAG));
            }
        }
        public int SENHA_TECLA_EXCLUI
        {
            get { return _senha.SENHA_TECLA_EXCLUI; }
            set
            {
                _senha.SENHA_TECLA_EXCLUI= value;
                NotifyPropertyChanged(nameof(SENHA_TECLA_EXCLUI));
            }
        }
        public int SENHA_TECLA_PENDURA
        {
            get { return _senha.SENHA_TECLA_PENDURA; }
            set
            {
                _senha.SENHA_TECLA_PENDURA= value;
                NotifyPropertyChanged(nameof(SENHA_TECLA_PENDURA));
            }
        }
        public int SENHA_TECLA_CORTESIA
        {
            get { return _senha.SENHA_TECLA_CORTESIA; }
            set
            {
                _senha.SENHA_TECLA_CORTESIA= value;
                NotifyPropertyChanged(nameof(SENHA_TECLA_CORTESIA));
            }
        }
        public int SENHA_TECLA_CADMENS
        {
            get { return _senha.SENHA_TECLA_CADMENS; }
            set
            {
                _senha.SENHA_TECLA_CADMENS= value;
                NotifyPropertyChanged(nameof(SENHA_TECLA_CADMENS));
            }
        }
        public int SENHA_RPS
        {
            get { return _senha.SENHA_RPS; }
            set
            {
                _senha.SENHA_RPS= value;
                NotifyPropertyChanged(nameof(SENHA_RPS));
            }
        }
        public int SENHA_FECHAMENTO
        {
            get { return _senha.SENHA_FECHAMENTO; }
            set
            {
                _senha.SENHA_FECHAMENTO= value;
                NotifyPropertyChanged(nameof(SENHA_FECHAMENTO));
            }
        }

        #endregion


        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Called with explicit names throughout; PropertyChanged is raised only when at least one
        /// handler is subscribed.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
