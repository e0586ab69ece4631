/*
 * Only loads its markup in the constructor and defines no event handlers.
 */
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ReciteBookWordRankView.xaml 的交互逻辑
    /// </summary>
    public partial class ReciteBookWordRankView : UserControl
    {
        public ReciteBookWordRankView()
        {
            InitializeComponent();
        }
    }
}
