/*
 * Code-behind for a word-list control that passes sound-icon clicks to its view model, together
 * with the word item the clicked element is bound to.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ReciteBookLevelWordListView.xaml 的交互逻辑
    /// </summary>
    public partial class ReciteBookLevelWordListView : UserControl
    {
        public ReciteBookLevelWordListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both the control's and the sender's DataContext are cast directly, so a DataContext of
        /// any other type throws InvalidCastException instead of being skipped.
        /// </summary>
        private void ImageSoundClick(object sender, RoutedEventArgs e) => ((ReciteBookLevelWordListViewModel)DataContext).ImageSoundClick((CourseWordsItemInfo)((FrameworkElement)sender).DataContext);
    }
}
