/*
 * Lists TAB_CLIENTES_AVULSOS records for browsing or picking one. The load command fetches every
 * client into ClienteAvulsoList and keeps that list in CLIENTES_TEMP as the unfiltered source,
 * which SearchText then filters by NOME. When VEIO_DE_ONDE is 1, choosing an item stores it in
 * App.CLIENTE_AVULSO_SELECIONADO and closes the page; with any other value it opens the item's
 * detail page. The add command opens the creation page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using aldeVio.Models;
using aldeVio.Services.Clientes_Avulsos;
using aldeVio.Utils;
using aldeVio.Views.ClientesAvulsos;
using Xamarin.Forms;

namespace aldeVio.ViewModels.ClientesAvulsos
{
    internal class ListaClienteAvulsoViewModel : BaseClienteAvulsoViewModel
    {
        private List<TAB_CLIENTES_AVULSOS> CLIENTES_TEMP;
        /// <summary>
        /// Set only by the constructor; 1 selects picking mode in SelectedClienteAvulsoItem, and
        /// any other value selects browsing mode.
        /// </summary>
        private int VEIO_DE_ONDE_AQUI;
        public ICommand AddCommand { get; private set; }
        public ICommand BACKTOHOME { get; private set; }
        public ICommand LoadClienteAvulsoCommand { get; }
        public ListaClienteAvulsoViewModel(INavigation navigation, int VEIO_DE_ONDE)
        {
            VEIO_DE_ONDE_AQUI = VEIO_DE_ONDE;
            _navigation = navigation;
            _clienteavulsoRepository = new ClientesAvulsosRepository();
            AddCommand = new Command(async () => await ShowAddClienteAvulso().ConfigureAwait(true));
            BACKTOHOME = new Command(() => VoltarInicio());
            LoadClienteAvulsoCommand = new Command(async () => await ExecuteLoadClienteAvulsoCommandAsync().ConfigureAwait(true));
            HABILITA_CEP = true;
        }
        private void VoltarInicio()
        {
            if (!IsBusy)
            {
                BackToHome.VoltarNome(_navigation);
            }
        }
        private async Task ExecuteLoadClienteAvulsoCommandAsync()
        {
            try
            {
                // Returning here still runs finally, which clears IsBusy.
                if (IsBusy) return;
                IsBusy = true;
                await Task.Delay(App.DelayIsBusy);
                var listaClienteTask = await _clienteavulsoRepository.GetAllClienteAvulso().ConfigureAwait(true);
                ClienteAvulsoList = listaClienteTask;
                // Kept as the unfiltered source for SearchUserText; until a load succeeds it is
                // null, and searching does nothing.
                CLIENTES_TEMP = ClienteAvulsoList;
            }
            catch
            {
                await Application.Current.MainPage.DisplayAlert("Erro!!", "LoadClientesAvulsos", "OK").ConfigureAwait(true);
            }
            finally
            {
                IsBusy = false;
            }
        }
        private async Task ShowAddClienteAvulso()
        {
            await _navigation.PushAsync(new AddClienteAvulsoView()).ConfigureAwait(true);
        }

        private async Task ShowClienteAvulsoDetails(TAB_CLIENTES_AVULSOS CLIENTE)
        {
            await _navigation.PushAsync(new DetalheClienteAvulsoView(CLIENTE)).ConfigureAwait(true);
        }

        private TAB_CLIENTES_AVULSOS _selectedClienteAvulsoItem;
        public TAB_CLIENTES_AVULSOS SelectedClienteAvulsoItem
        {
            get
            {
                return _selectedClienteAvulsoItem;
            }
            set
            {
                // A null selection is ignored, and the previously stored item is kept.
                if (value != null)
                {
                    _selectedClienteAvulsoItem = value;
                    // Picking mode stores the item globally and starts the pop without awaiting
                    // it. It raises no change notification for the selection.
                    if (VEIO_DE_ONDE_AQUI == 1)
                    {
                        App.CLIENTE_AVULSO_SELECIONADO = value;
                        _navigation.PopAsync();
                    }
                    else
                    {
                        NotifyPropertyChanged(nameof(SelectedClienteAvulsoItem));
                        // The push is started without awaiting, so the setter returns before the
                        // detail page opens.
                        ShowClienteAvulsoDetails(_selectedClienteAvulsoItem);
                    }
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
                SearchUserText(_searchText);
                NotifyPropertyChanged(nameof(SearchText));
            }
        }
        public void SearchUserText(string text)
        {
            // Before the first successful load there is nothing to filter, and ClienteAvulsoList
            // is left as it is.
            if (CLIENTES_TEMP == null)
            {
                return;
            }
            // Matching is a case-insensitive substring test on NOME, e.g. "  ana " becomes "ana"
            // and matches "MARIANA". Blank or whitespace-only text restores the full list.
            string searchPhrase = text.ToLower().Trim();
            if (searchPhrase.Length > 0)
            {
                ClienteAvulsoList = CLIENTES_TEMP.Where(x => x.NOME.ToLower().Contains(searchPhrase)).ToList();
                return;
            }
            ClienteAvulsoList = CLIENTES_TEMP;
        }
    }
}
