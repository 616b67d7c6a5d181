/*
 * Code-behind for a payment page that builds its view model with the page's Navigation and blocks
 * the back button. It hands two named views to the view model each time the page appears, and
 * turns a checked month radio button into a month count before running the view model's command.
 */
using aldeVio.Helpers;
using aldeVio.ViewModels.PagamentoOnLineViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.PagamentoOnLineView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagamentoOnLineView : ContentPage
    {
        PagamentoOnLineViewModel vm;
        public PagamentoOnLineView()
        {
            InitializeComponent();

            BindingContext = vm = new PagamentoOnLineViewModel(Navigation);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the back press, so it does not leave this page.
            return true;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            vm.ESTE_PANCAKE = this.HelpView;
            vm.PANCAKE_DADOS_CARTAO = this.DadosCartaoView;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void MES_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            RadioButton radioButton = sender as RadioButton;
            if (radioButton.IsChecked)
            {
                string str = radioButton.Content.ToString();
                // The count is the text before the first space: "12 meses" gives IndexOf 2,
                // Substring "12", then 12.
                int dex = str.IndexOf(' ');
                str = str.Substring(0, dex);
                vm.QTE_MESES = Convert.ToInt32(str);
                // QTE_MESES is set first so the command reads the new count.
                vm.MesSelecionadoCommand.Execute(null);
            }
        }
    }
}
