/*
 * Loads a WPF form from XAML and copies password box edits into its view model.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// RegisterLoginView.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterLoginView : UserControl
    {
        public RegisterLoginView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// PasswordBox.Password cannot be data-bound, so each edit is copied here by hand before
        /// PasswordChanged runs; a DataContext of any other type makes the cast throw.
        /// </summary>
        private void PasswordInputChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            var vm = (ViewModels.RegisterLoginViewModel)DataContext;
            vm.Password = ((PasswordBox)sender).Password;
            vm.PasswordChanged();
        }
    }
}
