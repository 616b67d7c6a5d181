/*
 * Shared base for the operator screens. It holds the TAB_OPERADORES record being edited, plus
 * navigation, validator and repository as public fields that each derived constructor assigns, and
 * exposes the record's code, name and password as bindable properties. It also carries the busy
 * flag and loading text that derived commands use to refuse re-entry, and the operator list for
 * the list screen. Every setter raises PropertyChanged with its own name.
 */
using aldeVio.Models;
using aldeVio.Services.Operadores;
using aldeVio.Validator.Operadores;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Operadores
{
    public class BaseOperadorViewModel : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// The code, name and password properties dereference this, so it must be assigned before
        /// they are read or written.
        /// </summary>
        public TAB_OPERADORES _operador;
        public INavigation _navigation;
        public OperadorValidator _operadorValidator;
        public IOperadorRepository _operadorRepository;
        #endregion
        #region Fields

        string loadingMessage;
        public string LoadingMessage {
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged("LoadingMessage");
            }
            get
            {
                return loadingMessage;
            }
        }
        bool isbusy;
        public bool IsBusy
        {
            set
            {
                isbusy = value;
                NotifyPropertyChanged("IsBusy");
            }
            get
            {
                return isbusy;
            }
        }
        /// <summary>
        /// This is the backing field for OperadorList and stays null until a list is assigned.
        /// </summary>
        List<TAB_OPERADORES> _operadorList;


        public int CODIGO_OPERADOR
        {
            get
            {
                return _operador.CODIGO_OPERADOR;
            }
            set
            {
                _operador.CODIGO_OPERADOR = value;
                NotifyPropertyChanged("CODIGO_OPERADOR");
            }
        }
        public string NOME_OPERADOR
        {
            get
            {
                return _operador.NOME_OPERADOR;
            }
            set
            {
                // The name is stored uppercased using the current culture, so the incoming value
                // must not be null or ToUpper throws.
                _operador.NOME_OPERADOR = value.ToUpper();
                NotifyPropertyChanged("NOME_OPERADOR");
            }
        }
        public string SENHA_OPERADOR
        {
            get
            {
                return _operador.SENHA_OPERADOR;
            }
            set
            {
                _operador.SENHA_OPERADOR = value;
                NotifyPropertyChanged("SENHA_OPERADOR");
            }
        }

        /// <summary>
        /// Only replacing the list reference notifies; changes inside the existing List do not.
        /// </summary>
        public List<TAB_OPERADORES> OperadorList
        {
            get
            {
                return _operadorList;
            }
            set
            {
                _operadorList = value;
                NotifyPropertyChanged("OperadorList");
            }
        }






        #endregion
        #region INotifyPropertyChange
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


    }
}
