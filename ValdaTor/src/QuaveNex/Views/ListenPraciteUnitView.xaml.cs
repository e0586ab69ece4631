/*
 * Passes a clicked chapter's bound item to the unit view model, which selects it; the handler does
 * not await the result, and either cast throws on an unexpected type.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ListenPraciteUnitView.xaml 的交互逻辑
    /// </summary>
    public partial class ListenPraciteUnitView : UserControl
    {
        public ListenPraciteUnitView()
        {
            InitializeComponent();
        }

        private void ChapterClick(object sender, RoutedEventArgs e) => _ = ((ListenPraciteUnitViewModel)DataContext).SelectedChapterInfo((CourseUnitChapterInfoEx)((FrameworkElement)sender).DataContext);
    }
}
