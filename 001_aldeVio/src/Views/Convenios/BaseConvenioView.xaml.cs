/*
 * Code-behind for a Xamarin.Forms view that checks a CPF/CNPJ entry's text when it loses focus,
 * and clears the entry and shows an alert if the check fails.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using aldeVio.Utils;

namespace aldeVio.Views.Convenios
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseConvenioView : ContentView
    {
        public BaseConvenioView()
        {
            InitializeComponent();            
        }

        private void CPF_CNPJEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (!Valida.valida_CPF_CNPJ(((Entry)sender).Text))
            {
                CPF_CNPJ.Text = string.Empty;
                // The alert's task is not awaited, so the handler returns before the user presses
                // OK.
                Application.Current.MainPage.DisplayAlert("Aviso !!", "CPF / CNPJ é inválido.", "OK");
            }
        }
    }
}
