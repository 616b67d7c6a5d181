/*
 * Wraps one TAB_AUTORIZADO record as a set of bindable properties. Each uppercase-named property
 * reads and writes the matching member of _autorizado and then raises PropertyChanged with its own
 * name, so a bound view sees each edit at once. The loading text, busy flag, client list, selected
 * date, login strings and the two CNPJ strings live only in this view model, not in the record.
 * Setting SelectedDate also writes the record's validity date, so both names are announced. The
 * record, navigation and repository are public fields that something outside must assign, and the
 * pass-through properties need _autorizado set first.
 */
using aldeVio.Models;
using aldeVio.Services.Autorizado;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.Collections.Generic;

namespace aldeVio.ViewModels.MeusClientes
{
    /// <summary>
    /// There is no constructor here, so every field starts at its default (null references, false,
    /// DateTime.MinValue) until outside code assigns it.
    /// </summary>
    class BaseMeusClientesViewModel : INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// This is the backing record for every uppercase-named property below; while it is null,
        /// reading or writing any of them throws NullReferenceException.
        /// </summary>
        public TAB_AUTORIZADO _autorizado;
        /// <summary>
        /// These are public fields, not properties, so assigning them raises no change
        /// notification.
        /// </summary>
        public INavigation _navigation;
        public IAutorizadoRepository _autorizadoRepository;
        #endregion
        #region Fields

        string loadingMessage;
        /// <summary>
        /// The setter notifies on every assignment, even when the new text equals the old one,
        /// because there is no equality check.
        /// </summary>
        public string LoadingMessage
        {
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
        /// <summary>
        /// The busy flag follows the same notify-on-every-set pattern as LoadingMessage.
        /// </summary>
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
        /// This is a private auto-property used as the backing store for SelectedDate. It is
        /// separate from the record, so it and DATA_VALIDADE only stay equal while changes go
        /// through SelectedDate.
        /// </summary>
        DateTime selecteddate { get; set; }
        public DateTime SelectedDate
        {
            set
            {
                selecteddate = value;
                // This goes through the DATA_VALIDADE setter, which writes _autorizado and raises
                // its own notification. One assignment therefore announces DATA_VALIDADE first and
                // SelectedDate second, and _autorizado must already be set.
                DATA_VALIDADE = value;
                // It raises the event directly instead of through NotifyPropertyChanged, with the
                // same effect.
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SelectedDate"));
            }
            get
            {
                return selecteddate;


            }
        }

        List<TAB_AUTORIZADO> _meusclientesList { get; set; }
        /// <summary>
        /// Only replacing the whole list reference is announced; adding to or removing from the
        /// existing List&lt;T&gt; raises nothing, since List&lt;T&gt; does not report its own
        /// changes.
        /// </summary>
        public List<TAB_AUTORIZADO> MeusClientesList
        {
            set
            {
                _meusclientesList = value;
                NotifyPropertyChanged("MeusClientesList");

            }
            get
            {
                return _meusclientesList;


            }
        }

        /// <summary>
        /// From here each property mirrors one member of _autorizado with no conversion or checks,
        /// and the value lives only in the record.
        /// </summary>
        public string SERIAL_APARELHO
        {
            get
            {
                return _autorizado.SERIAL_APARELHO;
            }
            set
            {
                _autorizado.SERIAL_APARELHO = value;
                NotifyPropertyChanged("SERIAL_APARELHO");
            }
        }
        public bool ATIVO
        {
            get
            {
                return _autorizado.ATIVO;
            }
            set
            {
                _autorizado.ATIVO = value;
                NotifyPropertyChanged("ATIVO");
            }
        }
        public bool BLOQUEADO_PAGAMENTO
        {
            get
            {
                return _autorizado.BLOQUEADO_PAGAMENTO;
            }
            set
            {
                _autorizado.BLOQUEADO_PAGAMENTO = value;
                NotifyPropertyChanged("BLOQUEADO_PAGAMENTO");
            }
        }
        public bool SOU_REVENDA
        {
            get
            {
                return _autorizado.SOU_REVENDA;
            }
            set
            {
                _autorizado.SOU_REVENDA = value;
                NotifyPropertyChanged("SOU_REVENDA");
            }
        }
        public string CPF_CNPJ
        {
            get
            {
                return _autorizado.CPF_CNPJ;
            }
            set
            {
                _autorizado.CPF_CNPJ = value;
                NotifyPropertyChanged("CPF_CNPJ");
            }
        }
        public string NOME_LOJA
        {
            get
            {
                return _autorizado.NOME_LOJA;
            }
            set
            {
                _autorizado.NOME_LOJA = value;
                NotifyPropertyChanged("NOME_LOJA");
            }
        }
        public int NUMERO_LOJA
        {
            get
            {
                return _autorizado.NUMERO_LOJA;
            }
            set
            {
                _autorizado.NUMERO_LOJA = value;
                NotifyPropertyChanged("NUMERO_LOJA");
            }
        }
        public int LOJA_SELECIONADA
        {
            get
            {
                return _autorizado.LOJA_SELECIONADA;
            }
            set
            {
                _autorizado.LOJA_SELECIONADA = value;
                NotifyPropertyChanged("LOJA_SELECIONADA");
            }
        }

        public int PERMITE_VER_LOJAS
        {
            get
            {
                return _autorizado.PERMITE_VER_LOJAS;
            }
            set
            {
                _autorizado.PERMITE_VER_LOJAS = value;
                NotifyPropertyChanged("PERMITE_VER_LOJAS");
            }
        }





        public string SOLICITADO_POR
        {
            get
            {
                return _autorizado.SOLICITADO_POR;
            }
            set
            {
                _autorizado.SOLICITADO_POR = value;
                NotifyPropertyChanged("SOLICITADO_POR");
            }
        }
        public DateTime DATA_INCLUIDO
        {
            get
            {
                return _autorizado.DATA_INCLUIDO;
            }
            set
            {
                _autorizado.DATA_INCLUIDO = value;
                NotifyPropertyChanged("DATA_INCLUIDO");
            }
        }
        /// <summary>
        /// The SelectedDate setter also writes this. Setting this property directly leaves
        /// selecteddate unchanged, so the two can then differ.
        /// </summary>
        public DateTime DATA_VALIDADE
        {
            get
            {
                return _autorizado.DATA_VALIDADE;
            }
            set
            {
                _autorizado.DATA_VALIDADE = value;
                NotifyPropertyChanged("DATA_VALIDADE");
            }
        }
        public DateTime DATA_ULTIMO_ACESSO
        {
            get
            {
                return _autorizado.DATA_ULTIMO_ACESSO;
            }
            set
            {
                _autorizado.DATA_ULTIMO_ACESSO = value;
                NotifyPropertyChanged("DATA_ULTIMO_ACESSO");
            }
        }

        //----- DESBLOQUEADO PELO CNPJ
        public string DESBLOQUEADO_PELO_CNPJ
        {
            get
            {
                return _autorizado.DESBLOQUEADO_PELO_CNPJ;
            }
            set
            {
                _autorizado.DESBLOQUEADO_PELO_CNPJ = value;
                NotifyPropertyChanged("DESBLOQUEADO_PELO_CNPJ");
            }
        }

        public string DESBLOQUEADO_PELO_NOME
        {
            get
            {
                return _autorizado.DESBLOQUEADO_PELO_NOME;
            }
            set
            {
                _autorizado.DESBLOQUEADO_PELO_NOME = value;
                NotifyPropertyChanged("DESBLOQUEADO_PELO_NOME");
            }
        }

        public string DESBLOQUEADO_PELO_SERIAL
        {
            get
            {
                return _autorizado.DESBLOQUEADO_PELO_SERIAL;
            }
            set
            {
                _autorizado.DESBLOQUEADO_PELO_SERIAL = value;
                NotifyPropertyChanged("DESBLOQUEADO_PELO_SERIAL");
            }
        }
        public string NOME_REVENDA_DESBLOQUEOU
        {
            get
            {
                return _autorizado.NOME_REVENDA_DESBLOQUEOU;
            }
            set
            {
                _autorizado.NOME_REVENDA_DESBLOQUEOU = value;
                NotifyPropertyChanged("NOME_REVENDA_DESBLOQUEOU");
            }
        }

        public DateTime DATA_DESBLOQUEADO
        {
            get
            {
                return _autorizado.DATA_DESBLOQUEADO;
            }
            set
            {
                _autorizado.DATA_DESBLOQUEADO = value;
                NotifyPropertyChanged("DATA_DESBLOQUEADO");
            }
        }


        //-------------------

        string _email;
        /// <summary>
        /// Unlike the mirrored properties above, the login values and the two CNPJ values below are
        /// kept in this view model's own fields. They never touch _autorizado, so replacing the
        /// record does not change them.
        /// </summary>
        public string EMAIL_LOGIN
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                NotifyPropertyChanged("EMAIL_LOGIN");
            }
        }

        string _senha;
        /// <summary>
        /// This follows the same local-field pattern as EMAIL_LOGIN and stays null until set.
        /// </summary>
        public string SENHA_LOGIN
        {
            get
            {
                return _senha;
            }
            set
            {
                _senha = value;
                NotifyPropertyChanged("SENHA_LOGIN");
            }
        }



        string _cnpjautorizado;
        /// <summary>
        /// These values are independent of the record's CPF_CNPJ and DESBLOQUEADO_PELO_CNPJ, and no
        /// code here copies between them.
        /// </summary>
        public string CNPJ_AUTORIZADO
        {
            get
            {
                return _cnpjautorizado;
            }
            set
            {
                _cnpjautorizado = value;
                NotifyPropertyChanged("CNPJ_AUTORIZADO");
            }
        }


        string _nomecnpjautorizado;
        public string NOME_CNPJ_AUTORIZADO
        {
            get
            {
                return _nomecnpjautorizado;
            }
            set
            {
                _nomecnpjautorizado = value;
                NotifyPropertyChanged("NOME_CNPJ_AUTORIZADO");
            }
        }


        #endregion
        #region INotifyPropertyChange
        /// <summary>
        /// Every setter in this class raises this event, and subscribers run synchronously on the
        /// thread that performed the set.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling member's name when no argument is given. Every
        /// setter here passes its name explicitly, which yields the same string.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName]string propertyName = "")
        {
            // The null-conditional call skips raising the event while nothing has subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


    }
}
