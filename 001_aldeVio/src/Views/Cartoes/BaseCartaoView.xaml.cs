/*
 * Code-behind for a reusable Xamarin.Forms content view with XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Cartoes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseCartaoView : ContentView
    {
        public BaseCartaoView()
        {
            // Builds the XAML-declared children; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
