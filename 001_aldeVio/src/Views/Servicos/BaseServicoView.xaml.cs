/*
 * Code-behind for a Xamarin.Forms content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Servicos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseServicoView : ContentView
    {
        public BaseServicoView()
        {
            InitializeComponent();
        }
    }
}
