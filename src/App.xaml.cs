using System.Windows;

namespace DC_Password_Saver
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            MainWindow mainWindow = new MainWindow();

            // The window's constructor shuts the program down, before choosing a login screen, when no licence is valid
            if (mainWindow.UserAccounts.Login.LoginScreen.Show != DC_Password_Saver.MainWindow.UserAccountsCanvas.LoginService.LoginScreenType.None) mainWindow.Show();
        }
    }
}
