/*
 * Holds the bindable state of the report screens: one visibility flag per report list, a screen
 * title, the report data lists, a closing flag and a busy indicator with its message. It has no
 * loading logic of its own; callers or derived classes fill these properties. Each setter stores
 * the value and raises PropertyChanged under its own name through NotifyPropertyChanged. Setters
 * do not compare against the old value, so assigning the same value again still notifies. The
 * lists are plain List<T>, so a bound view refreshes only when a whole list is assigned, not when
 * items are added to or removed from an existing list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Connectivity;
using Plugin.Media;
using Plugin.Media.Abstractions;
using aldeVio.Models;
using aldeVio.ModelsRelatorios;
using aldeVio.Services.Relatorios;

using Newtonsoft.Json;


using aldeVio.Utils;

namespace aldeVio.ViewModels.Relatorios
{
    public class BaseRelatorioViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Nothing in this class assigns or reads these two fields; they are left for callers and
        /// derived classes to set and use.
        /// </summary>
        public INavigation _navigation;
        public IRelatorioRepository _relatorioRepository;

        #region Testa Internet
        /// <summary>
        /// Private auto-property used as backing storage; writing it directly changes the value
        /// without a notification, so updates meant for the view go through TEM_INTERNET.
        /// </summary>
        private int _tem_internet { get; set; }
        public int TEM_INTERNET
        {
            get
            {
                return _tem_internet;
            }
            set
            {
                _tem_internet = value;
                NotifyPropertyChanged();
            }
        }
        #endregion
        #region VISIVEL CONTROLS
        /// <summary>
        /// Each VISIVEL_ flag below has its own backing field and notification, so every report
        /// list can be shown or hidden independently. All start false, so every list stays hidden
        /// until a caller turns it on.
        /// </summary>
        private bool _visivmostramov_caixa;
        public bool VISIVEL_LST_MOV_CAIXA_DIA
        {
            get
            {
                return _visivmostramov_caixa;
            }
            set
            {
                _visivmostramov_caixa = value;
                NotifyPropertyChanged();
            }
        }

        private bool _visivfatoperador;
        public bool VISIVEL_LST_FAT_OPERADOR_DIA
        {
            get
            {
                return _visivfatoperador;
            }
            set
            {
                _visivfatoperador = value;
                NotifyPropertyChanged();
            }
        }

        private bool _visivservvend;
        public bool VISIVEL_LST_SERVICOS_VENDIDOS_DIA
        {
            get
            {
                return _visivservvend;
            }
            set
            {
                _visivservvend = value;
                NotifyPropertyChanged();
            }
        }

        private bool _visivrps;
        public bool VISIVEL_LST_CAIXA_FAT_RPS_DIA
        {
            get
            {
                return _visivrps;
            }
            set
            {
                _visivrps = value;
                NotifyPropertyChanged();
            }
        }

        private bool _visivfatcrt;
        public bool VISIVEL_LST_FAT_CARTAO_DIA
        {
            get
            {
                return _visivfatcrt;
            }
            set
            {
                _visivfatcrt = value;
                NotifyPropertyChanged();
            }
        }

        private bool _visivfatconv;
        public bool VISIVEL_LST_FAT_CONVENIO_DIA
        {
            get
            {
                return _visivfatconv;
            }
            set
            {
                _visivfatconv = value;
                NotifyPropertyChanged();
            }
        }

        private bool _visivocorr;
        public bool VISIVEL_LST_OCORRENCIAS_DIA
        {
            get
            {
                return _visivocorr;
            }
            set
            {
                _visivocorr = value;
                NotifyPropertyChanged();
            }
        }

        private bool _visipagsconv;
        public bool VISIVEL_LST_PAGAMENTOS_CONVENIO
        {
            get
            {
                return _visipagsconv;
            }
            set
            {
                _visipagsconv = value;
                NotifyPropertyChanged();
            }
        }

        private bool _visidebconv;
        public bool VISIVEL_LST_DEBITOS_DOS_CONVENIOS
        {
            get
            {
                return _visidebconv;
            }
            set
            {
                _visidebconv = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Backing field for VISIVEL_OUTROS_RELATORIOS_NAODEVEXPRESS even though its name differs
        /// from the property's.
        /// </summary>
        private bool _visizrevvercliente;
        public bool VISIVEL_OUTROS_RELATORIOS_NAODEVEXPRESS
        {
            get
            {
                return _visizrevvercliente;
            }
            set
            {
                _visizrevvercliente = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        #region Passa paramentros para a tela

        /// <summary>
        /// Screen title, null until a caller assigns it.
        /// </summary>
        private string _titulotela;
        public string TITULO_TELA
        {
            get
            {
                return _titulotela;
            }
            set
            {
                _titulotela = value;
                NotifyPropertyChanged();
            }
        }

        #endregion

        /// <summary>
        /// ListaCaixa, ListaFatCrtConv and ListaOperadorv2 all hold TAB_CAIXA rows. They are still
        /// three separate properties with separate notifications, so each can carry a different set
        /// of rows.
        /// </summary>
        private List<TAB_CAIXA> _lstCaixa;
        public List<TAB_CAIXA> ListaCaixa
        {
            get
            {
                return _lstCaixa;
            }
            set
            {
                _lstCaixa = value;
                NotifyPropertyChanged();
            }
        }

        private List<TAB_CAIXA> _lstcrt;
        public List<TAB_CAIXA> ListaFatCrtConv
        {
            get
            {
                return _lstcrt;
            }
            set
            {
                _lstcrt = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// ListaOperador holds REL_OPERADOR rows, while ListaOperadorv2 below holds TAB_CAIXA rows;
        /// assigning one leaves the other untouched.
        /// </summary>
        private List<REL_OPERADOR> _lstoper;
        public List<REL_OPERADOR> ListaOperador
        {
            get
            {
                return _lstoper;
            }
            set
            {
                _lstoper = value;
                NotifyPropertyChanged();
            }
        }

        private List<TAB_CAIXA> _lstoperv2;
        public List<TAB_CAIXA> ListaOperadorv2
        {
            get
            {
                return _lstoperv2;
            }
            set
            {
                _lstoperv2 = value;
                NotifyPropertyChanged();
            }
        }

        private List<TAB_SERVICOS_VENDIDOS> _lstservvend;
        public List<TAB_SERVICOS_VENDIDOS> ListaServicoVendido
        {
            get
            {
                return _lstservvend;
            }
            set
            {
                _lstservvend = value;
                NotifyPropertyChanged();
            }
        }

        private List<TAB_RPS> _lstrps;
        public List<TAB_RPS> ListaRPS
        {
            get
            {
                return _lstrps;
            }
            set
            {
                _lstrps = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Two occurrence lists with different element types exist: TAB_OCORRENCIAS_LISTA here and
        /// TAB_OCORRENCIAS below. Each is set and notified on its own.
        /// </summary>
        private List<TAB_OCORRENCIAS_LISTA> _lstocorrv2;
        public List<TAB_OCORRENCIAS_LISTA> ListaOcorrenciasv2
        {
            get
            {
                return _lstocorrv2;
            }
            set
            {
                _lstocorrv2 = value;
                NotifyPropertyChanged();
            }
        }

        private List<TAB_OCORRENCIAS> _lstocorr;
        public List<TAB_OCORRENCIAS> ListaOcorrencias
        {
            get
            {
                return _lstocorr;
            }
            set
            {
                _lstocorr = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// The paid and debit lists use distinct element types, TAB_CONVENIO_PAGO and
        /// TAB_CONVENIO_DEBITOS. Pairing each with its VISIVEL_ flag is up to the caller, since
        /// nothing here links a list to a flag.
        /// </summary>
        private List<TAB_CONVENIO_PAGO> _lstconvpg;
        public List<TAB_CONVENIO_PAGO> ListaConvenioPago
        {
            get
            {
                return _lstconvpg;
            }
            set
            {
                _lstconvpg = value;
                NotifyPropertyChanged();
            }
        }

        private List<TAB_CONVENIO_DEBITOS> _lstconvdeb;
        public List<TAB_CONVENIO_DEBITOS> ListaConvenioDebito
        {
            get
            {
                return _lstconvdeb;
            }
            set
            {
                _lstconvdeb = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// ListaAutorizados has no matching VISIVEL_ flag in this class.
        /// </summary>
        private List<TAB_AUTORIZADO> _lstauts;
        public List<TAB_AUTORIZADO> ListaAutorizados
        {
            get
            {
                return _lstauts;
            }
            set
            {
                _lstauts = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Like every list here, RELATORIO is null until assigned, so bindings read null rather
        /// than an empty list.
        /// </summary>
        private List<TAB_RELATORIO> _relatorio;
        public List<TAB_RELATORIO> RELATORIO
        {
            get
            {
                return _relatorio;
            }
            set
            {
                _relatorio = value;
                NotifyPropertyChanged();
            }
        }
        /// <summary>
        /// Public auto-property backing EXECUTAR_FECHAMENTO. Assigning _fazer_Fechamento directly
        /// changes the value without raising PropertyChanged, so a bound view only refreshes when
        /// EXECUTAR_FECHAMENTO itself is set.
        /// </summary>
        public bool _fazer_Fechamento { get; set; }
        public bool EXECUTAR_FECHAMENTO
        {
            get
            {
                return _fazer_Fechamento;
            }
            set
            {
                _fazer_Fechamento = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Message text shown alongside the busy state. It is independent of IsBusy: nothing here
        /// ties the two together, so each must be set and cleared separately.
        /// </summary>
        private string loadingMessage;
        public string LoadingMessage
        {
            get { return loadingMessage; }
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged();
            }
        }        
        /// <summary>
        /// Starts false; a setter call with the same value still notifies, as with every property
        /// here.
        /// </summary>
        private bool isbusy;
        public bool IsBusy
        {
            get { return isbusy; }
            set
            {
                isbusy = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Raised once for every assignment through any property setter in this class.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// With no subscribers, PropertyChanged is null and the null-conditional call makes
        /// notification a no-op. CallerMemberName fills in the name of the property whose setter
        /// calls this method.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
