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

            // The window's constructor shuts the program down when no licence is valid
            if (!Dispatcher.HasShutdownStarted) mainWindow.Show();
        }
    }
}
