/*
 * Holds the state shared by the card view models: the current card, navigation, validator and
 * repository. Each subclass assigns these fields in its constructor. It also provides bindable
 * busy, message and list properties that raise PropertyChanged on every set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using aldeVio.Models;
using aldeVio.Services;
using aldeVio.Validator;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Cartoes
{
    public class BaseCartaoViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// NOME_CARTAO and COD_CARTAO read and write through this field, so it must be assigned
        /// before those properties are used.
        /// </summary>
        public TAB_CARTOES _cartao;
        public INavigation _navigation;
        public CartaoValidator _cartaoValidator;
        public ICartaoRepository _cartaoRepository;
        public event PropertyChangedEventHandler PropertyChanged;
        private string loadingMessage;
        private bool isbusy;
        private List<TAB_CARTOES> _cartaoList;



        /// <summary>
        /// The setters here pass the property name explicitly, and CallerMemberName only supplies
        /// it when the argument is left out.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        public string LoadingMessage
        {
            get => loadingMessage;
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged("LoadingMessage");
            }
        }
        public bool IsBusy
        {
            get => isbusy;
            set
            {
                isbusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }
        public string NOME_CARTAO
        {
            get => _cartao.NOME_CARTAO;
            set
            {
                // Stores the value upper-cased, and a null value throws at ToUpper.
                _cartao.NOME_CARTAO = value.ToUpper();
                NotifyPropertyChanged("NOME_CARTAO");
            }
        }
        public int COD_CARTAO
        {
            get => _cartao.COD_CARTAO;
            set
            {
                _cartao.COD_CARTAO = value;
                NotifyPropertyChanged("COD_CARTAO");
            }
        }
        public List<TAB_CARTOES> CartaoList
        {
            get => _cartaoList;
            set
            {
                _cartaoList = value;
                NotifyPropertyChanged("CartaoList");
            }
        }

    }
}
