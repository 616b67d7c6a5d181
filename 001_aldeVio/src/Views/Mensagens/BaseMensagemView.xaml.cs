/*
 * Code-behind for a reusable Xamarin.Forms view laid out in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Mensagens
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseMensagemView : ContentView
    {
        public BaseMensagemView()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
