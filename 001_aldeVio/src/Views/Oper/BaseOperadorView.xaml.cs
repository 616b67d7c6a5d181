using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Oper
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseOperadorView : ContentView
    {
        /// <summary>
        /// Code-behind for the operator code, name and password form section, bound via XAML.
        /// </summary>
        public BaseOperadorView()
        {
            InitializeComponent();
        }
    }
}
