// Stand-in for the Rg.Plugins.Popup package: only the member aldeVio calls (PopPopupAsync).
// No popup layer exists here: the page that aldeVio closes with it (DetalheAutorizadoView) is pushed
// with Navigation.PushAsync, so this pops the top modal page if there is one, else the top pushed page.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtension
    {
        public static Task PopPopupAsync(this INavigation sender, bool animate = true)
        {
            if (sender.ModalStack.Count > 0)
                return sender.PopModalAsync(animate);
            return sender.PopAsync(animate);
        }
    }
}
