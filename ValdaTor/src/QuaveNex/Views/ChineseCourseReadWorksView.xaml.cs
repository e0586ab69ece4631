/*
 * Sends header selection changes and work-item clicks to the works view model, which it reads from
 * DataContext.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ChineseCourseReadWorksView.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseCourseReadWorksView : UserControl
    {
        public ChineseCourseReadWorksView()
        {
            InitializeComponent();
        }

        private ChineseCourseReadWorksViewModel Vm => (ChineseCourseReadWorksViewModel)DataContext;

        private void HeaderSelectionChanged(object sender, SelectionChangedEventArgs e) => Vm.SelectedHeader();

        /// <summary>
        /// The clicked element's DataContext must be a works list item, or the cast throws; the
        /// returned value is not awaited.
        /// </summary>
        private void WorkClick(object sender, RoutedEventArgs e) => _ = Vm.SelectedWorkInfo((ChineseCourseWorksListItemInfo)((FrameworkElement)sender).DataContext);
    }
}
