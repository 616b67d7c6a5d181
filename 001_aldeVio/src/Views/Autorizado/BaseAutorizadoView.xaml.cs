/*
 * Code-behind for a Xamarin.Forms content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Autorizado
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseAutorizadoView : ContentView
    {
        public BaseAutorizadoView()
        {
            // Builds the XAML-declared children; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
