/*
 * Drives the agreement list screen. LoadConvenioCommand fetches every record from
 * ConvenioRepository into both ConvenioList and CONVENIOS_TEMP. Each change to SearchText rebuilds
 * ConvenioList from CONVENIOS_TEMP by a case-insensitive substring match on NOME. Selecting a row
 * pushes DetalheConvenioView for that record, and AddCommand pushes AddConvenioView. Typing in the
 * search box does nothing until a load has filled CONVENIOS_TEMP.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using aldeVio.Models;
using aldeVio.Services.Convenios;
using aldeVio.Utils;
using aldeVio.Views.Convenios;
using Xamarin.Forms;

namespace aldeVio.ViewModels.Convenios
{
    /// <summary>
    /// List screen with a text filter. CONVENIOS_TEMP keeps the full loaded list, and ConvenioList
    /// is what is shown.
    /// </summary>
    public class ListaConvenioViewModel : BaseConvenioViewModel
    {
        /// <summary>
        /// Holds the unfiltered result of the last load and is null before the first one. Each
        /// filter starts from this list, so narrowing and then widening the search brings rows
        /// back.
        /// </summary>
        private List<TAB_CONVENIO> CONVENIOS_TEMP;
        public ICommand AddCommand { get; private set; }
        public ICommand BACKTOHOME { get; private set; }
        public ICommand LoadConvenioCommand { get; }
        public ListaConvenioViewModel(INavigation navigation)
        {
            _navigation = navigation;
            _convenioRepository = new ConvenioRepository();
            AddCommand = new Command(async () => await ShowAddConvenio().ConfigureAwait(true));
            BACKTOHOME = new Command(() => VoltarInicio());
            LoadConvenioCommand = new Command(async () => await ExecuteLoadConvenioCommandAsync().ConfigureAwait(true));
        }
        private void VoltarInicio()
        {
            if (!IsBusy)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }
        private async Task ExecuteLoadConvenioCommandAsync()
        {
            try
            {
                if (IsBusy) return;
                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);
                List<TAB_CONVENIO> listaConvenio = await _convenioRepository.GetAllConvenio().ConfigureAwait(true);
                ConvenioList = listaConvenio;
                // Both fields now point to the same list. Filtering assigns a new list to
                // ConvenioList instead of changing this one, so CONVENIOS_TEMP stays complete.
                CONVENIOS_TEMP = ConvenioList;
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "LoadConvenios", "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
            }
        }
        private async Task ShowAddConvenio()
        {
            await _navigation.PushAsync(new AddConvenioView()).ConfigureAwait(true);
        }

        private async Task ShowConvenioDetails(TAB_CONVENIO CONVENIO)
        {
            await _navigation.PushAsync(new DetalheConvenioView(CONVENIO)).ConfigureAwait(true);
        }

        private TAB_CONVENIO _selectedConvenioItem;
        public TAB_CONVENIO SelectedConvenioItem
        {
            get
            {
                return _selectedConvenioItem;
            }
            set
            {
                // A null value is ignored, so clearing the selection neither navigates nor forgets
                // the last item. Setting a non-null item pushes the detail page, even when it is
                // the same item again.
                if (value != null)
                {
                    _selectedConvenioItem = value;
                    NotifyPropertyChanged(nameof(SelectedConvenioItem));
                    // The returned task is not awaited, so the setter returns before the push
                    // finishes.
                    ShowConvenioDetails(_selectedConvenioItem);
                }
            }
        }
        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                // The list is filtered before SearchText change is announced.
                SearchUserText(_searchText);
                NotifyPropertyChanged(nameof(SearchText));
            }
        }
        public void SearchUserText(string text)
        {
            if (CONVENIOS_TEMP == null)
            {
                return;
            }
            // For example, "  Saude " becomes "saude", which matches a NOME of "SAUDE FAMILIA"
            // because NOME is lowercased too.
            string searchPhrase = text.ToLower().Trim();
            if (searchPhrase.Length > 0)
            {
                ConvenioList = CONVENIOS_TEMP.Where(x => x.NOME.ToLower().Contains(searchPhrase)).ToList();
                return;
            }
            // Text that is empty or only spaces restores the whole loaded list.
            ConvenioList = CONVENIOS_TEMP;
        }
    }
}
