using aldeVio.ViewModels.Main;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio
{
    /// <summary>
    /// The main menu, pushed by the login (LoginViewModel) onto the app's NavigationPage. Its
    /// name, "aldeVio.MainPage", is where BackToHome.VoltarNome stops.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        MainViewModel vm;

        public MainPage()
        {
            InitializeComponent();
            // The view model's constructor already runs the open-movement check once, so
            // appearing runs no command.
            BindingContext = vm = new MainViewModel(Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The login sets App.NOME_OPERADOR after pushing this page, so the names are read on
            // every appearing.
            LOJA.Text = App.NOME_LOJA_SELECIONADA;
            OPERADOR.Text = App.NOME_OPERADOR;
        }
    }
}
