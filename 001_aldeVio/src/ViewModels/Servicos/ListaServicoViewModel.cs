/*
 * Lists all services and lets the user filter them, add one or open one. LoadServicoCommand fills
 * ServicoList from the repository and keeps the unfiltered result in SERVICO_TEMP. SearchText
 * narrows ServicoList from that copy as the user types, and selecting an item pushes its detail
 * page. Filtering always starts from SERVICO_TEMP, so a search typed before the first load changes
 * nothing, and each reload replaces the list the filter works on.
 */
using DevExpress.XamarinForms.Navigation;
using aldeVio.Models;
using aldeVio.Services.Servicos;
using aldeVio.Utils;
using aldeVio.Views.Servicos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using static System.String;

namespace aldeVio.ViewModels.Servicos
{
    public class ListaServicoViewModel : BaseServicoViewModel
    {
        /// <summary>
        /// Unfiltered list from the last successful load; null until LoadServicoCommand completes.
        /// </summary>
        List<TAB_SERVICOS> SERVICO_TEMP;
        private TAB_SERVICOS _selectedServicoItem;
        private string _searchText;
        public ICommand AddCommand { get; private set; }
        public ICommand BACKTOHOME { get; private set; }
        public ICommand LoadServicoCommand { get; }
        public ListaServicoViewModel(INavigation navigation)
        {
            _navigation = navigation;

            _servicoRepository = new ServicoRepository();
            AddCommand = new Command(async () => await ShowAddServico());
            BACKTOHOME = new Command(() => VoltarInicio());
            LoadServicoCommand = new Command(async () => await ExecuteLoadServicoCommandAsync());
        }
        private void VoltarInicio()
        {
            if (!IsBusy)
                BackToHome.VoltarNome(_navigation);
        }
        async Task ExecuteLoadServicoCommandAsync()
        {
            try
            {
                if (IsBusy)
                    return;

                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);
                // After this, ServicoList and SERVICO_TEMP refer to the same list object;
                // filtering later assigns new lists to ServicoList and leaves SERVICO_TEMP as
                // loaded.
                ServicoList = await _servicoRepository.GetAllServico();
                SERVICO_TEMP = ServicoList;
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "LoadServico", "OK");
            }
            finally
            {
                IsBusy = false;
            }
        }
        async Task ShowAddServico()
        {
            await _navigation.PushAsync(new Views.Servicos.AddServico_View()).ConfigureAwait(true);
        }
        async Task ShowServicoDetails(TAB_SERVICOS SERVICO)
        {
            await _navigation.PushAsync(new DetalheServicoView(SERVICO)).ConfigureAwait(true);
        }

        public TAB_SERVICOS SelectedServicoItem
        {
            get { return _selectedServicoItem; }
            set
            {
                // A null selection is ignored, so neither the field nor a notification changes
                // when the list control clears its selection.
                if (value != null)
                {
                    _selectedServicoItem = value;
                    NotifyPropertyChanged("SelectedServicoItem");
                    // Not awaited: the setter returns while the detail page is still being pushed.
                    ShowServicoDetails(_selectedServicoItem);
                }
            }
        }
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                // Filtering runs before the SearchText notification, so ServicoList is already
                // updated when listeners react to the new text.
                SearchUserText(_searchText);
                NotifyPropertyChanged("SearchText");
            }
        }
        public void SearchUserText(string text)
        {
            if (SERVICO_TEMP == null)
                return;
            // Matching is case-insensitive and trimmed: "  Troca " becomes "troca" and matches a
            // DESCRICAO of "TROCA DE OLEO"; blank or whitespace-only text restores the full list.
            var searchPhrase = text.ToLower().Trim();

            if (searchPhrase.Length > 0)
            {
                ServicoList = SERVICO_TEMP.Where(x => (x.DESCRICAO.ToLower().Contains(searchPhrase))).ToList();
            }
            else
                ServicoList = SERVICO_TEMP;
        }
    }

}
