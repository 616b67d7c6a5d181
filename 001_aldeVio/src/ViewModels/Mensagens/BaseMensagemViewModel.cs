/*
 * A view model base that exposes the text fields of one TAB_MSG record as bindable properties.
 * Each wrapping setter writes straight into the shared _mensagem and then raises PropertyChanged.
 * CallerMemberName supplies the property's own name for that event. IsBusy and LoadingMessage
 * carry the progress state that subclasses toggle around their work. The fields are public so a
 * subclass can set them, and _mensagem must be non-null before any wrapping property is read or
 * written.
 */
using aldeVio.Models;
using aldeVio.Services.Mensagens;
using aldeVio.Validator.Mensagens;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Mensagens
{
    public class BaseMensagemViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The single record behind every wrapping property. Replacing this reference goes around
        /// the setters and raises no change event, so code that swaps it must notify each property
        /// name itself. If it is null, every wrapping getter and setter throws
        /// NullReferenceException.
        /// </summary>
        public TAB_MSG _mensagem;
        /// <summary>
        /// Together with the validator and repository below, this is assigned by a subclass and
        /// never read in this class.
        /// </summary>
        public INavigation _navigation;
        public MensagemValidador _mensagemValidator;
        public IMensagemRepository _mensagemRepository;
        /// <summary>
        /// Backing field for LoadingMessage, the text shown while IsBusy is true; subclasses reset
        /// it to string.Empty when their work ends.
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
        private bool isbusy;
        /// <summary>
        /// Re-entry guard: subclass actions return early while it is true, so one load or save
        /// blocks the others.
        /// </summary>
        public bool IsBusy
        {
            get { return isbusy; }
            set { isbusy = value; NotifyPropertyChanged(); }
        }

        /// <summary>
        /// These pass-through properties keep no copy of their own. A binding reads _mensagem each
        /// time, so a change made directly on _mensagem shows up only after a notification for that
        /// name.
        /// </summary>
        public string MENSAGEM_1 { get { return _mensagem.MENSAGEM_1; } set { _mensagem.MENSAGEM_1 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_2 { get { return _mensagem.MENSAGEM_2; } set { _mensagem.MENSAGEM_2 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_3 { get { return _mensagem.MENSAGEM_3; } set { _mensagem.MENSAGEM_3 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_4 { get { return _mensagem.MENSAGEM_4; } set { _mensagem.MENSAGEM_4 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_5 { get { return _mensagem.MENSAGEM_5; } set { _mensagem.MENSAGEM_5 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_6 { get { return _mensagem.MENSAGEM_6; } set { _mensagem.MENSAGEM_6 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_7 { get { return _mensagem.MENSAGEM_7; } set { _mensagem.MENSAGEM_7 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_8 { get { return _mensagem.MENSAGEM_8; } set { _mensagem.MENSAGEM_8 = value; NotifyPropertyChanged(); } }

        public string MENSAGEM_AVISO_1 { get { return _mensagem.MENSAGEM_AVISO_1; } set { _mensagem.MENSAGEM_AVISO_1 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_AVISO_2 { get { return _mensagem.MENSAGEM_AVISO_2; } set { _mensagem.MENSAGEM_AVISO_2 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_AVISO_3 { get { return _mensagem.MENSAGEM_AVISO_3; } set { _mensagem.MENSAGEM_AVISO_3 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_AVISO_4 { get { return _mensagem.MENSAGEM_AVISO_4; } set { _mensagem.MENSAGEM_AVISO_4 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_AVISO_5 { get { return _mensagem.MENSAGEM_AVISO_5; } set { _mensagem.MENSAGEM_AVISO_5 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_AVISO_6 { get { return _mensagem.MENSAGEM_AVISO_6; } set { _mensagem.MENSAGEM_AVISO_6 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_AVISO_7 { get { return _mensagem.MENSAGEM_AVISO_7; } set { _mensagem.MENSAGEM_AVISO_7 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_AVISO_8 { get { return _mensagem.MENSAGEM_AVISO_8; } set { _mensagem.MENSAGEM_AVISO_8 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_AVISO_9 { get { return _mensagem.MENSAGEM_AVISO_9; } set { _mensagem.MENSAGEM_AVISO_9 = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_AVISO_10 { get { return _mensagem.MENSAGEM_AVISO_10; } set { _mensagem.MENSAGEM_AVISO_10 = value; NotifyPropertyChanged(); } }

        public string MENSAGEM_CABECALHO { get { return _mensagem.MENSAGEM_CABECALHO; } set { _mensagem.MENSAGEM_CABECALHO = value; NotifyPropertyChanged(); } }
        public string MENSAGEM_RODAPE { get { return _mensagem.MENSAGEM_RODAPE; } set { _mensagem.MENSAGEM_RODAPE = value; NotifyPropertyChanged(); } }

        public string MSG_RPS1 { get { return _mensagem.MSG_RPS1; } set { _mensagem.MSG_RPS1 = value; NotifyPropertyChanged(); } }
        public string MSG_RPS2 { get { return _mensagem.MSG_RPS2; } set { _mensagem.MSG_RPS2 = value; NotifyPropertyChanged(); } }
        public string MSG_RPS3 { get { return _mensagem.MSG_RPS3; } set { _mensagem.MSG_RPS3 = value; NotifyPropertyChanged(); } }
        public string MSG_RPS4 { get { return _mensagem.MSG_RPS4; } set { _mensagem.MSG_RPS4 = value; NotifyPropertyChanged(); } }
        public string MSG_RPS5 { get { return _mensagem.MSG_RPS5; } set { _mensagem.MSG_RPS5 = value; NotifyPropertyChanged(); } }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the caller's member name; for example, setting MENSAGEM_3
        /// raises "MENSAGEM_3". Callers outside a property setter must pass the name explicitly, or
        /// the event carries the calling method's name instead. With no subscribers, the
        /// null-conditional call does nothing.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
