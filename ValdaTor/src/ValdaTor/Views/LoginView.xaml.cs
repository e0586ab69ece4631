/*
 * Loads the XAML layout and pushes each typed password into the login view model.
 */
using ValdaTor.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// LoginView.xaml 的交互逻辑
    /// </summary>
    public partial class LoginView : UserControl
    {
        public LoginView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox.Password cannot be data-bound, and this handler fails unless DataContext
        /// holds a LoginViewModel.
        /// </summary>
        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((LoginViewModel)DataContext).LoginPassword = ((PasswordBox)sender).Password;
        }
    }
}
