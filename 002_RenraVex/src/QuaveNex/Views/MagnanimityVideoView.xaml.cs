using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// MagnanimityVideoView.xaml 的交互逻辑
    /// </summary>
    public partial class MagnanimityVideoView : UserControl
    {
        /// <summary>
        /// Caliburn.Micro locates this view by name; keep it aligned with its view model.
        /// </summary>
        public MagnanimityVideoView()
        {
            // Creates the XAML elements before any are referenced.
            InitializeComponent();
        }
    }
}
