/*
 * Shows an update prompt built from five Base64-encoded UTF-8 strings passed in at startup. It
 * fills in the version and description fields and keeps the executable name and download address
 * for later. When the user accepts, those two values go to an UpdateProgressWindow, which is shown
 * before this window closes. Closing the prompt instead shuts the whole application down.
 */
using System;
using System.Text;
using System.Windows;

namespace AutoUpdater
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private string exeName;
        private string downloadUrl;
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each argument is decoded with Convert.FromBase64String, so invalid Base64 throws here
        /// before the window runs. If the decoded executable name contains "baby" in any letter
        /// case, the title bar and update button get the alternate color.
        /// </summary>
        public void InitlizeDataParamter(string callExe, string oldVer,string newVer,string verDesc,string updateUrl)
        {
            exeName = Encoding.UTF8.GetString(Convert.FromBase64String(callExe));
            downloadUrl = Encoding.UTF8.GetString(Convert.FromBase64String(updateUrl));
            runOldVer.Text = Encoding.UTF8.GetString(Convert.FromBase64String(oldVer));
            runNewVer.Text = Encoding.UTF8.GetString(Convert.FromBase64String(newVer));
            txtUpdateDesc.Text = Encoding.UTF8.GetString(Convert.FromBase64String(verDesc));
            if (exeName.ToLower().Contains("baby"))
            {
                bdTitle.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF00CC66"));
                btnUpdate.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF00CC66"));
            }
        }
        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void BorderMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void AutoUpdateClick(object sender, RoutedEventArgs e)
        {
            var UpdateProgressWindow = new UpdateProgressWindow { CallExeName = exeName, DownloadUrl = downloadUrl };
            UpdateProgressWindow.Show();
            this.Close();
        }
    }
}
