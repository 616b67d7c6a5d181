/*
 * Code-behind for a reusable view whose layout comes from compiled XAML; the constructor only
 * loads that layout.
 */
using aldeVio.Views.PagamentoOnLineTransparente;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DevExpress.XamarinForms.Editors;
using DevExpress.XamarinForms.CollectionView;

namespace aldeVio.Views.PagamentoOnLineTransparente
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseTitularPagadorView : ContentView
    {
        public BaseTitularPagadorView()
        {
            // Named XAML elements stay null until this call returns.
            InitializeComponent();
        }
    }
}
