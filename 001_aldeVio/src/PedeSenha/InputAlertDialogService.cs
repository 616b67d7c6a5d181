namespace aldeVio.PedeSenha
{
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    /// <summary>
    /// Password/text prompt through Xamarin.Forms' own DisplayPromptAsync on the page on screen.
    /// Returns the typed text, or null when the user cancels. Confirming an empty entry shows
    /// validationText and asks again.
    /// </summary>
    public class InputAlertDialogService : IInputAlertDialogService
    {
        public async Task<string> OpenCancellableTextInputAlertDialog(string titleText, string placeHolderText, string saveButtonText, string cancelButtonText, string validationText)
        {
            while (true)
            {
                Page pagina = PaginaAtual();
                string texto = await pagina.DisplayPromptAsync(titleText, null, saveButtonText, cancelButtonText, placeHolderText).ConfigureAwait(true);
                if (texto == null)
                    return null;
                if (!string.IsNullOrEmpty(texto))
                    return texto;
                await pagina.DisplayAlert("Aviso !", validationText, "OK").ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Top of the modal stack, else top of the navigation stack, else the main page.
        /// </summary>
        private static Page PaginaAtual()
        {
            Page principal = Application.Current.MainPage;
            return principal.Navigation.ModalStack.LastOrDefault()
                ?? principal.Navigation.NavigationStack.LastOrDefault()
                ?? principal;
        }
    }
}
