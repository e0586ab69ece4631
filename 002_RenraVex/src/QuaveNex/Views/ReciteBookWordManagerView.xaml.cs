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
            // Loads this view's XAML layout; named elements stay null until it runs.
            InitializeComponent();
        }
    }
}
