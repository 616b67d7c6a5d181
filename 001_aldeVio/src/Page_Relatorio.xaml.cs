/*
 * Shows a tappable menu of numbered report and data-deletion actions, together with two date
 * pickers that bound a period. The constructor sets a RelatoriosViewModel as binding context,
 * seeded with the default dates, then fills the menu and binds it to the list view. Tapping an
 * entry first checks for internet access; if there is none it alerts and navigates away, otherwise
 * it pushes a RelatorioView with the entry's code and the dates read from the pickers. While the
 * page is visible it listens for connectivity changes to show or hide an offline banner. It also
 * carries its own property-change plumbing for LoadingMessage and IsBusy.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using aldeVio.Utils;
using aldeVio.Views;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Page_Relatorio : ContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Insertion order is display order: the codes are grouped by colour and purpose, not
        /// sorted, so 90 shows first and 52 sits before 47.
        /// </summary>
        private ObservableCollection<CodRelatorios> list = new ObservableCollection<CodRelatorios>();
        /// <summary>
        /// Midnight on the first day of the current month, e.g. run on 15 March this gives 1 March
        /// 00:00.
        /// </summary>
        public DateTime DINICIO = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1, 0, 0, 0);
        /// <summary>
        /// Today's date at midnight; with DINICIO it gives the default period from the start of the
        /// month to today.
        /// </summary>
        public DateTime DFIM = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0);

        public Page_Relatorio()
        {
            InitializeComponent();

            // DateTime is a value type, so the view model gets copies of the default dates; later
            // changes to DINICIO or DFIM on this page do not reach it.
            BindingContext =
              new ViewModels.Relatorios.RelatoriosViewModel
              (
                 Navigation,
                 0,
                 DINICIO,
                 DFIM
              );

            Title = "Relatórios";

            // Code 90 leads the list in bold crimson; the page only hands the code on, and what
            // each code does is decided by RelatorioView.
            list.Add(new CodRelatorios() { CODIGO = 90, DESCRICAO = "Fechamento do Dia", TextColorCodigo = "Red", TextColorDescricao = "Crimson", FontAttributes = "Bold" });
            list.Add(new CodRelatorios() { CODIGO = 01, DESCRICAO = "Movimento do caixa do Dia", TextColorCodigo = "Red", TextColorDescricao = "Black", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 02, DESCRICAO = "Serviços executados no Dia", TextColorCodigo = "Red", TextColorDescricao = "Black", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 03, DESCRICAO = "Faturamento do operador no Dia", TextColorCodigo = "Red", TextColorDescricao = "Black", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 05, DESCRICAO = "Relação das NFSe/RPS no Dia", TextColorCodigo = "Red", TextColorDescricao = "Black", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 06, DESCRICAO = "Faturamento em Cartão no Dia", TextColorCodigo = "Red", TextColorDescricao = "Black", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 07, DESCRICAO = "Faturamento em Convênio no Dia", TextColorCodigo = "Red", TextColorDescricao = "Black", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 08, DESCRICAO = "Ocorrências do Dia", TextColorCodigo = "Red", TextColorDescricao = "Black", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 21, DESCRICAO = "Movimento do caixa do período", TextColorCodigo = "Red", TextColorDescricao = "Maroon", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 22, DESCRICAO = "Serviços executados no período", TextColorCodigo = "Red", TextColorDescricao = "Maroon", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 23, DESCRICAO = "Faturamento do operador no período", TextColorCodigo = "Red", TextColorDescricao = "Maroon", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 25, DESCRICAO = "Relação das NFSe/RPS no período", TextColorCodigo = "Red", TextColorDescricao = "Maroon", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 26, DESCRICAO = "Faturamento em Cartão no período", TextColorCodigo = "Red", TextColorDescricao = "Maroon", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 27, DESCRICAO = "Faturamento em Convênio no período", TextColorCodigo = "Red", TextColorDescricao = "Maroon", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 28, DESCRICAO = "Ocorrências do período", TextColorCodigo = "Red", TextColorDescricao = "Maroon", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 52, DESCRICAO = "Débitos dos Convênios", TextColorCodigo = "Red", TextColorDescricao = "ForestGreen", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 47, DESCRICAO = "Pagamentos dos Convênios no intervalo", TextColorCodigo = "Red", TextColorDescricao = "ForestGreen", FontAttributes = "None" });
            list.Add(new CodRelatorios() { CODIGO = 61, DESCRICAO = "Recupera NFSe/RPS, desmarca p/ gerar XML/RPS novamente no intervalo", TextColorCodigo = "Red", TextColorDescricao = "ForestGreen", FontAttributes = "None" });

            // Entries from here on are labelled as deleting data and styled bold crimson; this
            // page asks for no confirmation itself before passing the code on.
            list.Add(new CodRelatorios() { CODIGO = 70, DESCRICAO = "Apaga todos os Débitos dos Convênios. (CUIDADO !!!)", TextColorCodigo = "Red", TextColorDescricao = "Crimson", FontAttributes = "Bold" });

            list.Add(new CodRelatorios() { CODIGO = 96, DESCRICAO = "Apaga TODAS as OCORRÊNCIAS INCLUSIVE O ZERAMENTO TOTAL.  (CUIDADO !!!)", TextColorCodigo = "Red", TextColorDescricao = "Crimson", FontAttributes = "Bold" });
            list.Add(new CodRelatorios() { CODIGO = 97, DESCRICAO = "Apaga Movimentos com MAIS de 6 Meses.  (CUIDADO !!!)", TextColorCodigo = "Red", TextColorDescricao = "Crimson", FontAttributes = "Bold" });
            list.Add(new CodRelatorios() { CODIGO = 98, DESCRICAO = "Apaga TODOS os Movimentos SEM LISTAR. (CUIDADO !!!)", TextColorCodigo = "Red", TextColorDescricao = "Crimson", FontAttributes = "Bold" });
            list.Add(new CodRelatorios() { CODIGO = 99, DESCRICAO = "Apaga TUDO (Movimento, Cadastros, TUDO) (CUIDADO !!!)", TextColorCodigo = "Red", TextColorDescricao = "Crimson", FontAttributes = "Bold" });

            // Bound after the list is filled, though ObservableCollection would also announce
            // items added later.
            lista_relatorios.ItemsSource = list;
        }

        string loadingMessage { get; set; }
        public string LoadingMessage
        {
            get => loadingMessage;
            set
            {
                loadingMessage = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// new bool() is false, so the page starts not busy.
        /// </summary>
        bool isbusy = new bool();
        public bool IsBusy
        {
            get => isbusy;
            set
            {
                isbusy = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Returns false and raises nothing when the value is equal under the type's default
        /// comparer; otherwise it stores the value, runs onChanged, then raises PropertyChanged for
        /// the caller's property name.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
          Action onChanged = null  /*onde executar alteração*/,
          [CallerMemberName] string propertyName = "")  /* Nome da propedade a ser alterada*/
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();

            NotifyPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Same as the overload above, but onChanged receives the old and new values, captured
        /// before the field is overwritten.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value,
           Action<T, T> onChanged,
           [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            var oldValue = backingStore;
            backingStore = value;
            onChanged?.Invoke(oldValue, value);

            NotifyPropertyChanged(propertyName);

            return true;
        }

        // INotifyPropetyChanged Implementation
        public new event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills the name, so the LoadingMessage setter raises "LoadingMessage".
        /// Because the class lists INotifyPropertyChanged again, the interface maps to the new
        /// event declared above, not to the base page's hidden event.
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // DataChanged
        void OnDateSelected_INICIO(object sender, DateChangedEventArgs e) { DINICIO = e.NewDate; }
        /// <summary>
        /// These handlers only track the pickers; OnItemSelected reads the pickers again anyway, so
        /// a missed event does not leave stale dates.
        /// </summary>
        void OnDateSelected_FINAL(object sender, DateChangedEventArgs e) { DFIM = e.NewDate; }

        // Extended
        async void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            // Without internet the user gets an alert and is sent back through
            // BackToHome.VoltarNome, and no report page opens.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await Application.Current.MainPage.DisplayAlert("Ops !", "Precisa ter Internet, tente mais tarde...", "OK").ConfigureAwait(true);
                BackToHome.VoltarNome(Navigation);
                return;
            }

            // Takes the list's SelectedItem rather than the tapped item in the event arguments.
            var item = (sender as ListView)?.SelectedItem as CodRelatorios;

            // Reads the pickers directly so the dates sent are exactly what is on screen at the
            // moment of the tap.
            DINICIO = INICIO.Date;
            DFIM = FINAL.Date;

            // The push is discarded rather than awaited, so the handler returns before the new
            // page is shown.
            _ = Navigation.PushAsync(new RelatorioView(item.CODIGO, DINICIO, DFIM));
        }

        // Extended to controls offline and Online
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribed on every appearance and removed in OnDisappearing, so handlers are not
            // stacked when the page is shown again.
            CrossConnectivity.Current.ConnectivityChanged += ConnecitvityChanged;
            // Sets the banner from the current state, because the event only fires on later
            // changes.
            OfflineStack.IsVisible = !CrossConnectivity.Current.IsConnected;
        }

        // Extended
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            CrossConnectivity.Current.ConnectivityChanged -= ConnecitvityChanged;
        }

        // Extended
        void ConnecitvityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // The connectivity event may be raised off the UI thread, so the visibility change is
            // marshalled to the main thread.
            Device.BeginInvokeOnMainThread(() => OfflineStack.IsVisible = !e.IsConnected);
        }

        /// <summary>
        /// One menu entry: the code passed to RelatorioView, its label, and display styling held as
        /// strings such as "Red" and "Bold".
        /// </summary>
        public class CodRelatorios
        {
            public int CODIGO { get; set; }
            public string DESCRICAO { get; set; }
            public string TextColorCodigo { get; set; }
            public string TextColorDescricao { get; set; }
            public string FontAttributes { get; set; }
        }
    }
}
