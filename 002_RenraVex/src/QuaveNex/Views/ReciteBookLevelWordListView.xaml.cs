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
            // Builds the controls declared in the XAML; without it the view shows nothing.
            InitializeComponent();
        }
    }
}
