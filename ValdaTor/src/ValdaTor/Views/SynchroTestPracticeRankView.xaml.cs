/*
 * Sealed WPF user control whose only code loads the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// SynchroTestPracticeRankView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class SynchroTestPracticeRankView : UserControl
    {
        public SynchroTestPracticeRankView()
        {
            InitializeComponent();
        }
    }
}
