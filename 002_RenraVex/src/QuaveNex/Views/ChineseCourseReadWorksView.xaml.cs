using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ChineseCourseReadWorksView.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseCourseReadWorksView : UserControl
    {
        /// <summary>
        /// Caliburn.Micro pairs this view with its view model by name; renaming breaks lookup.
        /// </summary>
        public ChineseCourseReadWorksView()
        {
            // Builds the XAML element tree before anything named is touched.
            InitializeComponent();
        }
    }
}
