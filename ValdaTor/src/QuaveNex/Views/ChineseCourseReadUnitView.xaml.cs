/*
 * Turns a click on a chapter entry into a call on the unit view model, passing the entry bound to
 * the clicked element.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ChineseCourseReadUnitView.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseCourseReadUnitView : UserControl
    {
        public ChineseCourseReadUnitView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The returned value is discarded, not awaited.
        /// </summary>
        private void ChapterClick(object sender, RoutedEventArgs e) => _ = ((ChineseCourseReadUnitViewModel)DataContext).SelectedChapterInfo((ChineseCourseReadUnitItemInfo)((FrameworkElement)sender).DataContext);
    }
}
