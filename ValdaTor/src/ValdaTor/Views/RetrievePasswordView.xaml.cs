/*
 * Loads a WPF form with two password boxes and copies each box's text into the matching view model
 * property, then calls that property's change method after each copy.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// RetrievePasswordView.xaml 的交互逻辑
    /// </summary>
    public partial class RetrievePasswordView : UserControl
    {
        public RetrievePasswordView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// DataContext must be a RetrievePasswordViewModel, or the cast throws.
        /// </summary>
        private void PasswordInputChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            var vm = (ViewModels.RetrievePasswordViewModel)DataContext;
            vm.Password = ((PasswordBox)sender).Password;
            vm.PasswordChanged();
        }

        private void VerifyPasswordInputChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            var vm = (ViewModels.RetrievePasswordViewModel)DataContext;
            vm.VerifyPassword = ((PasswordBox)sender).Password;
            vm.VerifyPasswordChanged();
        }
    }
}
