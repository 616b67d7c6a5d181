/*
 * Reusable Xamarin.Forms content view whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.PagamentoOnLineView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseTitularCartaoView : ContentView
    {
        public BaseTitularCartaoView()
        {
            // Builds the XAML children; named elements are null until this runs.
            InitializeComponent();
            
        }
    }
}
