/*
 * Small view model for the programming menu page: it holds the page's navigation and exposes a
 * back-to-home command plus busy and loading-message properties that raise PropertyChanged when
 * set.
 */
using aldeVio.Utils;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Programacao
{
    class ProgramacaoViewModel
    {
        public INavigation _navigation;
        private string loadingMessage;
        private bool isbusy;
        public ICommand BACKTOHOME { get; private set; }
        /// <summary>
        /// Setting IsBusy and LoadingMessage here raises notifications before any view has
        /// subscribed.
        /// </summary>
        public ProgramacaoViewModel(INavigation navigation)
        {
            _navigation = navigation;

            BACKTOHOME = new Xamarin.Forms.Command(() => VoltarInicio());

            IsBusy = false;
            LoadingMessage = "";
            _navigation = navigation;
        }
        /// <summary>
        /// No busy check here, unlike the parameter page, so the command navigates home whenever it
        /// is invoked.
        /// </summary>
        private void VoltarInicio()
        {
            BackToHome.VoltarNome(_navigation);
        }
        public event PropertyChangedEventHandler PropertyChanged;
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
                NotifyPropertyChanged();
            }
        }
        public bool IsBusy
        {
            get => isbusy;

            set
            {
                isbusy = value;
                NotifyPropertyChanged();
            }
        }

    }
}
