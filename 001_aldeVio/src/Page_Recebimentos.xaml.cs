/*
 * Shows a two-entry receipts menu in a ListView and opens the matching screen when an entry is
 * tapped. Before navigating it checks connectivity, and if the device is offline it shows an alert
 * and returns home through BackToHome.VoltarNome. The offline path and the back handler use that
 * same helper with this page's Navigation.
 */
using System;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using aldeVio.Utils;

namespace aldeVio
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page_Recebimentos : ContentPage
    {
        /// <summary>
        /// The entries are added once in the constructor and then bound as the list's items.
        /// </summary>
        ObservableCollection<Code_Progs> list = new ObservableCollection<Code_Progs>();

        public Page_Recebimentos()
        {
            InitializeComponent();

            // CODIGO values must match the case labels in OnItemSelected, or tapping the entry
            // opens nothing.
            list.Add(new Code_Progs
            {
                CODIGO = 1,
                DESCRICAO = "Fazer Fundo de caixa",
                TextColorCodigo = "Red",
                TextColorDescricao = "Black"
            });

            list.Add(new Code_Progs
            {
                CODIGO = 2,
                DESCRICAO = "Receber Débitos de Convênio",
                TextColorCodigo = "Red",
                TextColorDescricao = "Black"
            });


            // This assignment must come after InitializeComponent, because lista_programas exists
            // only after that call.
            this.lista_programas.ItemsSource = list;
        }

        public class Code_Progs
        {
            public int CODIGO { get; set; }
            public string DESCRICAO { get; set; }
            public string TextColorCodigo { set; get; }
            public string TextColorDescricao { set; get; }

        }


        async void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            // Only NetworkAccess.Internet passes, so local-only or constrained access counts as
            // offline.
            var expectedNetworkType = NetworkAccess.Internet;

            var current = Connectivity.NetworkAccess;

            if (current != expectedNetworkType)
            {
                await Application.Current.MainPage.DisplayAlert("Ops !", "Precisa ter Internet, tente mais tarde...", "OK");
                BackToHome.VoltarNome(this.Navigation);
            } 
            else
            { 

            // A CODIGO other than 1 or 2 matches no case, so the tap does nothing.
            var item = (sender as ListView)?.SelectedItem as Code_Progs;

            switch (item.CODIGO)
            {
                case 1:
                         await Navigation.PushAsync(new Views.RecDiversos.FundoCaixaView());
                        break;

                case 2:
                         await Navigation.PushAsync(new Views.RecDiversos.RecConvenioView());
                        break;
            }

            }
        }

        void BACKTOHOME(object sender, EventArgs e)
        {
            BackToHome.VoltarNome(this.Navigation);
        }


    }
}
