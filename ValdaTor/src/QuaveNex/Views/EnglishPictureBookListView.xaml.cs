/*
 * Hands the picture book bound to a clicked element to the list view model, which is taken from
 * DataContext.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// EnglishPictureBookListView.xaml 的交互逻辑
    /// </summary>
    public partial class EnglishPictureBookListView : UserControl
    {
        public EnglishPictureBookListView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Either cast throws on an unexpected type.
        /// </summary>
        private void BookClick(object sender, RoutedEventArgs e) => _ = ((EnglishPictureBookListViewModel)DataContext).SelectedPictureBookInfo((EnglishPictureBookInfoEx)((FrameworkElement)sender).DataContext);
    }
}
