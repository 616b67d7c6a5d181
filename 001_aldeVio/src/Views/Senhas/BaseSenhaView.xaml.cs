/*
 * A content view whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Senhas
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseSenhaView : ContentView
    {
        public BaseSenhaView()
        {
            // Builds the controls declared in XAML; they don't exist before this call.
            InitializeComponent();
        }

    }
}
