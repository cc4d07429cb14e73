/*
 * Fills the window when it is built: the server list from ServerManager.GrabServers, the launcher
 * version with any newer release from the update feed, and the newest BYOND build. The hub button
 * opens a Selenium session and closing the window quits it.
 */
using System.Windows;

namespace byond2exe
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            ServerList.ItemsSource = ServerManager.GrabServers();

            UpdateController updateController = new UpdateController();
            UpdateModel update = updateController.CheckForUpdate(updateController.UpdateURL);
            LauncherText.Text = "Launcher " + updateController.LauncherVersion;
            // Dots are stripped before comparing, so "2.0.3" becomes 203 and is compared as an
            // integer with updateController.version.
            if (int.Parse(update.LatestVersion.Replace(".", "")) > updateController.version)
            {
                LauncherText.Text += ", newer: " + update.LatestVersion + " at " + update.UpdateURL;
            }

            ByondText.Text = "Newest BYOND build: " + UpdateController.CheckForByondUpdate(UpdateController.LatestBYOND);
        }

        private void OpenHub_Click(object sender, RoutedEventArgs e)
        {
            ServerManager.GrabServersFromSelenium();
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            ServerManager.QuitSelenium();
        }
    }
}
