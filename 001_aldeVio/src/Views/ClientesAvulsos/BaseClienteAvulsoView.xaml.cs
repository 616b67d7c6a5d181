/*
 * When a CPF/CNPJ entry loses focus and Utils.Valida rejects its text, the view clears the
 * CPF_CNPJ field and shows an alert.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.ClientesAvulsos
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BaseClienteAvulsoView : ContentView
	{
		public BaseClienteAvulsoView()
		{
			InitializeComponent();
		}

		private void CPF_CNPJEntry_Unfocused(object sender, FocusEventArgs e)
		{
			if (!Utils.Valida.valida_CPF_CNPJ(((Entry)(sender)).Text))
			{
				CPF_CNPJ.Text = string.Empty;
				// The alert task is not awaited, so the handler returns while the alert is still
				// open.
				Application.Current.MainPage.DisplayAlert("Aviso !!", "CPF / CNPJ é inválido.", "OK").ConfigureAwait(true);
			}
		}
	}
}
