/*
 * Drives the operator list screen. LoadOperadorCommand fetches every operator from the repository
 * into OperadorList, AddCommand opens the add page, and picking a row opens the detail page for
 * that operator. IsBusy guards the load and the back-to-home command, so neither runs while a load
 * is in progress.
 */
using aldeVio.Models;
using aldeVio.Services.Operadores;
using aldeVio.Utils;
using aldeVio.Views.Oper;
using Xamarin.Forms;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
namespace aldeVio.ViewModels.Operadores
{
    public class OperadorListViewModel: BaseOperadorViewModel
    {
        /// <summary>
        /// This holds the last row picked; setting it through SelectedOperadorItem is what triggers
        /// navigation.
        /// </summary>
        TAB_OPERADORES _selectedOperadorItem;


        public OperadorListViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _operadorRepository = new OperadorRepository();
            // Unlike the load and back commands, opening the add page does not check IsBusy.
            AddCommand = new Command(async () => await ShowAddOperador().ConfigureAwait(true));
            BACKTOHOME = new Command(() => VoltarInicio());

            LoadOperadorCommand = new Command(async () => await ExecuteLoadOperadorCommandAsync().ConfigureAwait(true));
        }
        public ICommand AddCommand { private set; get; }
        public ICommand BACKTOHOME { private set; get; }
        public ICommand LoadOperadorCommand { get; }
        
        //-------------
        void VoltarInicio()
        {

            if (IsBusy)
            {
                return;
            }
            else BackToHome.VoltarNome(_navigation);
        }
        //-------------

        //-------------
        async Task ExecuteLoadOperadorCommandAsync() 
        {
            try
            {

                if (IsBusy)
                    return;

                IsBusy = true;
                // The delay after raising IsBusy lets the UI react before the fetch; this load
                // sets no LoadingMessage.
                await Task.Delay(App.DelayIsBusy);

                var operador = await _operadorRepository.GetAllOperador().ConfigureAwait(true);

                // The whole list is replaced, which is what raises the OperadorList notification.
                OperadorList = operador;
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro !", "ExecuteLoadOperador", "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
            }
        }
        //-------------
        async Task ShowAddOperador()  
        {
            await _navigation.PushAsync(new AddOperador()).ConfigureAwait(true);
        }

        async Task ShowOperadorDetails(TAB_OPERADORES _selectedOperadorItem)
        {
            await _navigation.PushAsync(new DetalheOperador(_selectedOperadorItem)).ConfigureAwait(true);
        }


        public TAB_OPERADORES SelectedOperadorItem
        {
            get { return _selectedOperadorItem; }
            set
            {
                // Null is ignored, so clearing the selection neither changes the stored item nor
                // navigates.
                if (value != null)
                {
                    _selectedOperadorItem = value;
                    NotifyPropertyChanged("SelectedOperadorItem");

                    // This call is not awaited, so the setter returns before the detail page push
                    // finishes.
                    ShowOperadorDetails(_selectedOperadorItem);
                }
            }
        }

    }
}
