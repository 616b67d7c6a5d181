using aldeVio.ViewModels.PagamentoOnLine;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.PagamentoOnLineTransparente
{
    public partial class PagamentoOnLineViewTransparente : ContentPage
    {
    }
}
