/*
 * Notifies the detail view model when this window closes.
 */
using System.Windows;

namespace QuaveNex.Views
{
    /// <summary>
    /// EnglishPictureBookDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class EnglishPictureBookDetailView : Window
    {
        public EnglishPictureBookDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The `as` cast with `?.` skips the call when DataContext is null or of another type,
        /// instead of throwing.
        /// </summary>
        private void WindowClosed(object sender, System.EventArgs e) => (DataContext as ViewModels.EnglishPictureBookDetailViewModel)?.ViewClosed();
    }
}
