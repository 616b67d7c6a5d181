/*
 * Supplies a reusable XAML-compiled content view whose handler turns text typed into an Entry into
 * invariant-culture upper case.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Parametros
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseParametroView : ContentView
    {
        public BaseParametroView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Writing Text back re-raises TextChanged once; that pass produces identical text, so the
        /// update settles.
        /// </summary>
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            ((Entry)sender).Text = e.NewTextValue.ToUpperInvariant();
        }
    }
}
