/*
 * Loads the paired XAML for a WPF user control and adds no behavior.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// RankView.xaml 的交互逻辑
    /// </summary>
    public partial class RankView : UserControl
    {
        public RankView()
        {
            InitializeComponent();
        }
    }
}
