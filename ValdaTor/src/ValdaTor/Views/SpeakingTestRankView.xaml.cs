/*
 * Loads the XAML for a WPF user control; the class holds no other code.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// SpeakingTestRankView.xaml 的交互逻辑
    /// </summary>
    public partial class SpeakingTestRankView : UserControl
    {
        public SpeakingTestRankView()
        {
            InitializeComponent();
        }
    }
}
