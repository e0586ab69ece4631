/*
 * WPF user control code-behind limited to loading the control's XAML in its constructor.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// SynchroExplainTestingDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class SynchroExplainTestingDetailView : UserControl
    {
        public SynchroExplainTestingDetailView()
        {
            InitializeComponent();
        }
    }
}
