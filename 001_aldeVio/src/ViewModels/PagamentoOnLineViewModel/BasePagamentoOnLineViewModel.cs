/*
 * Holds the bindable state for online-payment screens: the busy flag and loading text, the payment
 * button caption, a month count with twelve month-option labels, display texts, and the card
 * holder's CPF, name, CEP, street and number, each with its own error flag. Most properties go
 * through SetProperty, which skips the notification when the value is unchanged. Setting
 * TITULAR_CEP to eight characters while the number is still empty starts a CEP lookup that fills
 * the street. The commands and PancakeView properties are only declared; nothing in this class
 * assigns or uses them.
 */
using aldeVio.Models;
using aldeVio.Services.CEP;
using aldeVio.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace aldeVio.ViewModels.PagamentoOnLineViewModel
{
    /// <summary>
    /// SetProperty and NotifyPropertyChanged are protected so derived view models can raise changes
    /// through them.
    /// </summary>
    public class BasePagamentoOnLineViewModel: INotifyPropertyChanged
    {
        public INavigation _navigation;
        public PancakeView ESTE_PANCAKE { get; set; }
        public PancakeView PANCAKE_DADOS_CARTAO { get; set; }
        public ICommand ConfirmarPagamentoCommand { get; set; }
        public ICommand CancelarPagamentoCommand { get; set; }
        public ICommand FecharAgradecimentoCommand { get; set; }
        public ICommand FechaFormularioTitularCartao { get; set; }

        public ICommand VerificarCommand { get; set; }
        public ICommand TitularLimparCommand { get; set; }
        public ICommand TitularConfirmarCommand { get; set; }

        public ICommand MesSelecionadoCommand { get; set; }

        bool _isbusy;
        public bool IsBusy
        {
            get { return _isbusy; }
            set { SetProperty(ref _isbusy, value); }
        }

        string _loading;
        public string LoadingMessage 
        {
            get { return _loading; }
            set { SetProperty(ref _loading, value); }
        }

        string _textobotao;
        public string TEXTO_BOTAO_PAGAMENTO { get { return _textobotao; } set { SetProperty(ref _textobotao, value); } }

        int _qtemeses;
        public int QTE_MESES { get { return _qtemeses; } set { SetProperty(ref _qtemeses, value); } }

        string _1mes;
        public string UM_MES { get { return _1mes; } set { SetProperty(ref _1mes, value); } }

        string _2mes;
        public string DOIS_MESES { get { return _2mes; } set { SetProperty(ref _2mes, value); } }

        string _3mes;
        public string TRES_MESES { get { return _3mes; } set { SetProperty(ref _3mes, value); } }

        string _4mes;
        public string QUATRO_MESES { get { return _4mes; } set { SetProperty(ref _4mes, value); } }

        string _5mes;
        public string CINCO_MESES { get { return _5mes; } set { SetProperty(ref _5mes, value); } }

        string _6mes;
        public string SEIS_MESES { get { return _6mes; } set { SetProperty(ref _6mes, value); } }

        string _7mes;
        public string SETE_MESES { get { return _7mes; } set { SetProperty(ref _7mes, value); } }

        string _8mes;
        public string OITO_MESES { get { return _8mes; } set { SetProperty(ref _8mes, value); } }

        string _9mes;
        public string NOVE_MESES { get { return _9mes; } set { SetProperty(ref _9mes, value); } }

        string _10mes;
        public string DEZ_MESES { get { return _10mes; } set { SetProperty(ref _10mes, value); } }

        string _11mes;
        public string ONZE_MESES { get { return _11mes; } set { SetProperty(ref _11mes, value); } }

        string _12mes;
        public string DOZE_MESES { get { return _12mes; } set { SetProperty(ref _12mes, value); } }
        /// <summary>
        /// Compares with EqualityComparer&lt;T&gt;.Default, so setting IsBusy to true twice raises
        /// PropertyChanged only once. onChanged runs after the value is stored and before the
        /// notification, and the result tells the caller whether anything changed.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, Action onChanged = null, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            if (onChanged != null)
                onChanged();
            NotifyPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Overload whose callback receives the old and new values; going from "A" to "B" calls
        /// onChanged("A", "B"). A null callback still stores the value and notifies.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, Action<T,T> onChanged, [CallerMemberName]string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            T old = backingStore;
            backingStore = value;
            if (onChanged != null)
                onChanged(old, value);
            NotifyPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Names arrive through CallerMemberName, either forwarded from SetProperty's own parameter
        /// or from setters that call this method with no argument.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName]  string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // =======================================================================================================
        string _mostratotal;
        public string MOSTRA_TOTAL { get { return _mostratotal; } set { SetProperty(ref _mostratotal, value); } }

        string _titcpf;
        public string TITULAR_CPF { get { return _titcpf; } set { SetProperty(ref _titcpf, value); } }

        string _titnome;
        public string TITULAR_NOME { get { return _titnome; } set { SetProperty(ref _titnome, value); } }

        string _titrua;
        public string TITULAR_RUA { get { return _titrua; } set { SetProperty(ref _titrua, value); } }

        string _titnum;
        public string TITULAR_NUMERO { get { return _titnum; } set { SetProperty(ref _titnum, value); } }

        bool _cpfhaserror;
        public bool TITULAR_CPF_HasError { get { return _cpfhaserror; } set { SetProperty(ref _cpfhaserror, value); } }

        bool _nomehaserror;
        public bool TITULAR_NOME_HasError { get { return _nomehaserror; } set { SetProperty(ref _nomehaserror, value); } }

        bool _cephaserror;
        public bool TITULAR_CEP_HasError { get { return _cephaserror; } set { SetProperty(ref _cephaserror, value); } }

        bool _ruahaserror;
        public bool TITULAR_RUA_HasError { get { return _ruahaserror; } set { SetProperty(ref _ruahaserror, value); } }
        bool _numerohaserror;
        public bool TITULAR_NUMERO_HasError { get { return _numerohaserror; } set { SetProperty(ref _numerohaserror, value); } }


        string _titcep;
        public string TITULAR_CEP
        {
            get { return _titcep; }
            set
            {
                // Unlike the SetProperty properties, this setter stores the value and notifies
                // even when it is unchanged.
                _titcep = value;
                NotifyPropertyChanged();

                // A lookup runs only at exactly eight characters and only while TITULAR_NUMERO is
                // empty; a hyphenated nine-character entry, or a number already typed, skips it.
                if (_titcep.Length == 8)
                {
                    if (string.IsNullOrEmpty(TITULAR_NUMERO))
                    {
                        ProcuraCEP(_titcep);
                    }
                }
            }
        }


        bool _habCep;
        public bool HABILITA_CEP
        {
            get { return _habCep; }
            set
            {
                _habCep = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Declared async void, so the TITULAR_CEP setter that calls it continues at once and the
        /// lookup finishes later.
        /// </summary>
        public async void ProcuraCEP (string BCEP)
        {
            // HABILITA_CEP is pulsed false, then true; both changes notify because its setter has
            // no equality check.
            HABILITA_CEP = false;
            await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);
            HABILITA_CEP = true;
            IsBusy = true;
            LoadingMessage = "Busca CEP";
            await Task.Delay(App.DelayIsBusy).ConfigureAwait(true);

            CEPRepository cs = new CEPRepository();

            TAB_CEP _tab_Cep = new TAB_CEP();
            _tab_Cep = await cs.BuscaCEP(BCEP).ConfigureAwait(true);

            // Only a non-empty ENDERECO changes anything. The street is filled and, with no number
            // yet, TITULAR_NUMERO_HasError is raised to point the user at that field; an empty
            // result leaves the fields as they were.
            if (!string.IsNullOrEmpty(_tab_Cep.ENDERECO))
            {
                TITULAR_RUA = _tab_Cep.ENDERECO;
                if (string.IsNullOrEmpty(TITULAR_NUMERO))
                {
                    TITULAR_NUMERO_HasError = true;
                }   
            }
            IsBusy = false;
        }

        string _nomecliente;
        public string NOME_CLIENTE 
        {
            // NOME_CLIENTE, MOSTRA_DADOS_PEDIDO and MOSTRA_LICENCA notify on every set, even with
            // an unchanged value, because they call NotifyPropertyChanged directly instead of
            // SetProperty.
            get { return _nomecliente; } 
            set 
            { 
                _nomecliente = value;
                NotifyPropertyChanged();
            } 
        }

        string _mostrapedido;
        public string MOSTRA_DADOS_PEDIDO 
        {
            get { return _mostrapedido; }
            set
            {
                _mostrapedido = value;
                NotifyPropertyChanged();
            }
        }

        string _mostradata;
        public string MOSTRA_LICENCA
        {
            get { return _mostradata; }
            set
            {
                _mostradata = value;
                NotifyPropertyChanged();
            }
        }

    }
}
