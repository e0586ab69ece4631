using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// EnglishPictureBookView.xaml 的交互逻辑
    /// </summary>
    public partial class EnglishPictureBookView : UserControl
    {
        /// <summary>
        /// Caliburn.Micro resolves this view by naming convention; renaming breaks the link.
        /// </summary>
        public EnglishPictureBookView()
        {
            // Loads the XAML markup so bindings and named elements are ready.
            InitializeComponent();
        }
    }
}
