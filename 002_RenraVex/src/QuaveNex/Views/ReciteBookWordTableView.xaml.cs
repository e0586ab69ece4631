using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ReciteBookWordTableView.xaml 的交互逻辑
    /// </summary>
    public partial class ReciteBookWordTableView : UserControl
    {
        /// <summary>
        /// Caliburn.Micro pairs this view with its view model by naming convention; keep names
        /// aligned.
        /// </summary>
        public ReciteBookWordTableView()
        {
            // Loads the XAML markup before any named element is used.
            InitializeComponent();
        }
    }
}
