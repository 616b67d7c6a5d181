using aldeVio.ViewModels.PagamentoOnLine;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.PagamentoOnLineTransparente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagamentoOnLineViewTransparente : ContentPage
    {
    }
}
