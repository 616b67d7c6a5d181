/*
 * Sets up the login page: builds its view model around the page's Navigation, hides the navigation
 * bar, records the running app version through Xamarin.Essentials and appends it to the VER label.
 * Each time the page appears, it empties txtSenha and runs the view model's VeOperCommand.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace aldeVio.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPage
    {
        ViewModels.Login.LoginViewModel vm;
        public LoginView()
        {            
            InitializeComponent();            
            // The instance is also kept in vm so OnAppearing can run its command.
            BindingContext = vm = new ViewModels.Login.LoginViewModel(Navigation);
            NavigationPage.SetHasNavigationBar(this, false);

            // Track runs before the VersionTracking properties below are read, so they reflect
            // this launch.
            Xamarin.Essentials.VersionTracking.Track();
            
            bool isFirstLaunchEver = Xamarin.Essentials.VersionTracking.IsFirstLaunchEver;
            bool isFirstLaunchForCurrentVersion = Xamarin.Essentials.VersionTracking.IsFirstLaunchForCurrentVersion;
            bool isFirstLaunchForCurrentBuild = Xamarin.Essentials.VersionTracking.IsFirstLaunchForCurrentBuild;
            string currentVersion = Xamarin.Essentials.VersionTracking.CurrentVersion;
            string currentBuild = Xamarin.Essentials.VersionTracking.CurrentBuild;
            string previousVersion = Xamarin.Essentials.VersionTracking.PreviousVersion;
            string previousBuild = Xamarin.Essentials.VersionTracking.PreviousBuild;
            string firstInstalledVersion = Xamarin.Essentials.VersionTracking.FirstInstalledVersion;
            string firstInstalledBuild = Xamarin.Essentials.VersionTracking.FirstInstalledBuild;
            var versionHistory = Xamarin.Essentials.VersionTracking.VersionHistory;
            var buildHistory = Xamarin.Essentials.VersionTracking.BuildHistory;

            App.VERSAO = currentVersion;

            // Appends rather than replaces, so existing label text stays as a prefix before the
            // version.
            VER.Text += App.VERSAO;

        }

        protected override void OnAppearing()
        {
            // Cleared on every appearance, so text typed earlier is not still shown when the user
            // comes back to this page.
            txtSenha.Text = "";

            // Runs with a null parameter each time the page appears, not only on first display.
            vm.VeOperCommand.Execute(null);


        }
    }
}
