/*
 * Loads the XAML layout and hands the password box text to ModifyPhoneViewModel, storing it before
 * calling its PasswordChanged.
 */
using ValdaTor.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// ModifyPhoneView.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyPhoneView : UserControl
    {
        public ModifyPhoneView()
        {
            InitializeComponent();
        }

        private void PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Fails unless DataContext holds a ModifyPhoneViewModel.
            var vm = (ModifyPhoneViewModel)DataContext;
            vm.Password = ((PasswordBox)sender).Password;
            vm.PasswordChanged();
        }
    }
}
