/*
 * Declares an asynchronous, cancellable text-input dialog that takes five display strings and
 * returns the entered text as a string.
 */
namespace aldeVio.PedeSenha
{
    using System.Threading.Tasks;

    public interface IInputAlertDialogService
    {
        Task<string> OpenCancellableTextInputAlertDialog(string titleText, string placeHolderText, string saveButtonText, string cancelButtonText, string  validationText);
    }
}
