/*
 * Constructs a WPF user control from its XAML; no event handlers or state live here.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// SynchroExplainTestingReportView.xaml 的交互逻辑
    /// </summary>
    public partial class SynchroExplainTestingReportView : UserControl
    {
        public SynchroExplainTestingReportView()
        {
            InitializeComponent();
        }
    }
}
