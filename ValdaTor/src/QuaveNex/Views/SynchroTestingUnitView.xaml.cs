/*
 * On a chapter click, passes the clicked element's DataContext, cast to CourseUnitChapterInfoEx,
 * to the page's view model. Either cast throws if the type does not match.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    public partial class SynchroTestingUnitView : UserControl
    {
        public SynchroTestingUnitView()
        {
            InitializeComponent();
        }

        private void ChapterClick(object sender, RoutedEventArgs e) => _ = ((SynchroTestingUnitViewModel)DataContext).SelectedChapterInfo((CourseUnitChapterInfoEx)((FrameworkElement)sender).DataContext);
    }
}
