/*
 * Shows a Xamarin.Forms page with the shell navigation bar hidden, bound to a view model built
 * with this page's Navigation. Each time the page appears, it hands the view model two named
 * PancakeView elements. Choosing a month radio button turns its label into a month count and runs
 * the view model's month command.
 */
using System;
using aldeVio.Models;
using aldeVio.ViewModels;
using aldeVio.ViewModels.PagamentoOnLineTransparenteViewModel;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.PagamentoOnLineTransparente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagamentoOnLineViewTransparente : ContentPage
    {
        PagamentoOnLineTransparenteViewModel vm;
        public PagamentoOnLineViewTransparente()
        {
            Shell.SetNavBarIsVisible(this, false);
            InitializeComponent();

            BindingContext = vm = new PagamentoOnLineTransparenteViewModel(this.Navigation);
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the press, so the hardware back button does not leave this
            // page.
            return true;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // These are assigned on every appearance, after InitializeComponent has created the
            // named views.
            vm.ESTE_PANCAKE= HelpView;
            vm.PANCAKE_DADOS_PAGADOR = DadosPagadorView;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        void MES_CheckedChanged(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            var s = (sender as RadioButton);
            // CheckedChanged also fires on the button being unchecked, so only the newly checked
            // one is handled.
            if (s.IsChecked)
            {
                string MESES = s.Content.ToString();
                int vv = MESES.IndexOf(' ');
                // Keeps the text before the first space, for example "12 meses" gives index 2 and
                // "12".
                MESES = MESES.Substring(0, vv);
                vm.QTE_MESES = Convert.ToInt32(MESES);
                // QTE_MESES is set first, so the command sees the chosen count.
                vm.MesSelecionadoCommand.Execute(null);
            }
        }
    }
}
