using ValdaTor.ViewModels;
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// DownloadManagerView.xaml 的交互逻辑
    /// </summary>
    public partial class DownloadManagerView : UserControl
    {
        public DownloadManagerView()
        {
            InitializeComponent();
        }

        private void TabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection changes of the lists inside the tabs bubble up here too.
            if (e.OriginalSource == sender && DataContext is DownloadManagerViewModel vm)
            {
                vm.SelectedContentOp(((TabControl)sender).SelectedIndex);
            }
        }
    }
}
