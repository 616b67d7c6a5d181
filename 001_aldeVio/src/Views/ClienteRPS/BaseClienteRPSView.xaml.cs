/*
 * Code-behind for a reusable view that validates the CPF/CNPJ entry when it loses focus; an
 * invalid value is cleared and an alert is shown on the app's main page.
 */
using FluentValidation.Results;
using aldeVio.Utils;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.ClienteRPS
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseClienteRPSView : ContentView
    {
        public BaseClienteRPSView()
        {
            InitializeComponent();
        }
        private void CPF_CNPJEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (!Valida.valida_CPF_CNPJ((sender as Entry).Text))
            {
                CPF_CNPJ.Text = string.Empty;
                // The alert task is never awaited, so the handler returns while the dialog is
                // still open.
                Application.Current.MainPage.DisplayAlert("Aviso !!", "CPF / CNPJ é inválido.", "OK").ConfigureAwait(true);
            }
           
        }
    }
}
