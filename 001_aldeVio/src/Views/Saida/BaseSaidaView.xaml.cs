/*
 * Backs a Xamarin.Forms view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Saida
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseSaidaView : ContentView
    {
        public BaseSaidaView()
        {
            // Builds the XAML-declared children; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
