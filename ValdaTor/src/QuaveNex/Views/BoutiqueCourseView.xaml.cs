/*
 * Forwards grade selection changes and course clicks to the boutique-course view model, discarding
 * each returned value instead of awaiting it.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// BoutiqueCourseView.xaml 的交互逻辑
    /// </summary>
    public partial class BoutiqueCourseView : UserControl
    {
        public BoutiqueCourseView()
        {
            InitializeComponent();
        }

        private BoutiqueCourseViewModel Vm => (BoutiqueCourseViewModel)DataContext;

        private void GradeSelectionChanged(object sender, SelectionChangedEventArgs e) => _ = Vm.SelectedGradeInfo();

        /// <summary>
        /// The clicked element's DataContext is the bound lesson item; any other type makes the
        /// cast throw.
        /// </summary>
        private void CourseClick(object sender, RoutedEventArgs e) => _ = Vm.SelectedCourseInfo((SyncLessonItemInfo)((FrameworkElement)sender).DataContext);
    }
}
