/*
 * Loads the XAML layout and forwards each of the three password boxes to ModifyPasswordViewModel:
 * each handler stores the box's text, then calls the matching notify method.
 */
using ValdaTor.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// ModifyPasswordView.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyPasswordView : UserControl
    {
        public ModifyPasswordView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts again on every use, so DataContext must hold a ModifyPasswordViewModel whenever a
        /// box changes.
        /// </summary>
        private ModifyPasswordViewModel Vm => (ModifyPasswordViewModel)DataContext;

        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            Vm.Password = ((PasswordBox)sender).Password;
            Vm.PasswordChanged();
        }

        private void NewPasswordChanged(object sender, RoutedEventArgs e)
        {
            Vm.NewPassword = ((PasswordBox)sender).Password;
            Vm.NewPasswordChanged();
        }

        private void VerifyPasswordChanged(object sender, RoutedEventArgs e)
        {
            Vm.VerifyPassword = ((PasswordBox)sender).Password;
            Vm.VerifyPasswordChanged();
        }
    }
}
