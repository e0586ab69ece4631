/*
 * Code-behind for a word-book manager control that passes sound-icon clicks to its view model,
 * with the word-book item bound to the clicked element.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ReciteBookWordManagerView.xaml 的交互逻辑
    /// </summary>
    public partial class ReciteBookWordManagerView : UserControl
    {
        public ReciteBookWordManagerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The view model call's return value is assigned to a discard, so this handler ignores
        /// whatever the call returns.
        /// </summary>
        private void ImageSoundClick(object sender, RoutedEventArgs e) => _ = ((ReciteBookWordManagerViewModel)DataContext).ImageSoundClick((ReciteWordBookItemInfo)((FrameworkElement)sender).DataContext);
    }
}
