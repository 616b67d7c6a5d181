/*
 * Base view model that holds the bindable state for the Saida screens: navigation, the current
 * TAB_ENTRADA, three repositories, two flags and an int setting, two lists, a running
 * TOTAL_SERVICO, and the SEQUENCIAL_ENTRADA, PLACA and CPF_CNPJ_CLIENTE values. It declares no
 * constructor or commands, so whatever uses it must assign the public fields before relying on
 * them. Each bindable property keeps its value in a separate backing member. Its setter raises
 * PropertyChanged through NotifyPropertyChanged without comparing old and new values, so bindings
 * refresh on every assignment.
 */
using aldeVio.Models;
using aldeVio.Services.Entrada;
using aldeVio.Services.EntradaServicos;
using aldeVio.Services.Servicos;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Saida
{
    public class BaseSaidaViewModel : INotifyPropertyChanged
    {
        public INavigation _navigation;
        public TAB_ENTRADA _entrada;
        public IServicoRepository _servicoRepository;
        public IEntradaRepository _entradaRepository;
        public IEntradaServicoRepository _entradaServicosRepository;
        /// <summary>
        /// Public field behind LoadingMessage; writing it directly skips the change notification
        /// that the property raises.
        /// </summary>
        public string loadingMessage;
        bool isbusy;
        /// <summary>
        /// Private auto-property used only as the backing store; TEM_INTERNET holds an int, not a
        /// bool, so bindings receive the raw number.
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
                NotifyPropertyChanged(nameof(TEM_INTERNET));
            }
        }

        private bool _podeReceber { get; set; }
        public bool PODE_RECEBER
        {
            get
            {
                return _podeReceber;
            }
            set
            {
                _podeReceber = value;
                NotifyPropertyChanged(nameof(PODE_RECEBER));
            }
        }
        private bool _controlaservico { get; set; }
        public bool CONTROLA_SERVICO
        {
            get
            {
                return _controlaservico;
            }
            set
            {
                _controlaservico = value;
                NotifyPropertyChanged(nameof(CONTROLA_SERVICO));
            }
        }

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
        /// Replacing the whole list raises a notification; adding to or removing from the same List
        /// instance does not, because List&lt;T&gt; raises no change events.
        /// </summary>
        List<TAB_SERVICOS> _servicoList;
        public List<TAB_SERVICOS> NomesServicosList
        {
            get
            {
                return _servicoList;
            }
            set
            {
                _servicoList = value;
                NotifyPropertyChanged(nameof(NomesServicosList));
            }
        }

        List<TAB_ENTRADA_SERVICOS> _entradaservicoList;
        public List<TAB_ENTRADA_SERVICOS> EntradaServicosList
        {
            get
            {
                return _entradaservicoList;
            }
            set
            {
                _entradaservicoList = value;
                NotifyPropertyChanged(nameof(EntradaServicosList));
            }
        }
        /// <summary>
        /// The setter stores whatever decimal it is given, so any summing of service values happens
        /// in the caller before assignment.
        /// </summary>
        private decimal _servicos { get; set; }
        public decimal TOTAL_SERVICO
        {
            get { return _servicos; }
            set
            {
                _servicos = value;
                NotifyPropertyChanged(nameof(TOTAL_SERVICO));
            }
        }

        //ENTRADA SERVIÇOS----------------------------------------
        public int _sequencial { get; set; }
        public int SEQUENCIAL_ENTRADA
        {
            get { return _sequencial; }
            set
            {
                _sequencial = value;
                NotifyPropertyChanged(nameof(SEQUENCIAL_ENTRADA));
            }
        }
        /// <summary>
        /// Public backing member; assigning _placa directly bypasses both the upper-casing and the
        /// notification done by PLACA.
        /// </summary>
        public string _placa { get; set; }
        public string PLACA
        {
            get { return _placa; }
            set 
            {
                // For "abc1d23" the stored value is "ABC1D23". A null value makes ToUpper throw,
                // and the empty catch absorbs it, so _placa keeps its previous value and no
                // notification is raised.
                try
                {
                    _placa = value.ToUpper();
                    NotifyPropertyChanged(nameof(PLACA));
                }
                catch { }
            }
        }

        public string _cpfCliente { get; set; }
        public string CPF_CNPJ_CLIENTE
        {
            get { return _cpfCliente; }
            set 
            { 
                _cpfCliente = value;
                NotifyPropertyChanged(nameof(CPF_CNPJ_CLIENTE));
            }
        }


        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName would fill propertyName when called from a setter with no argument;
        /// every caller here passes nameof explicitly, which yields the same name. The
        /// null-conditional Invoke does nothing when no handler is subscribed.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
