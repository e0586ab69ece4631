/*
 * Code-behind with no logic of its own for a WPF user control; the constructor loads its XAML.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// MathsSynchroExplainUnitView.xaml 的交互逻辑
    /// </summary>
    public partial class MathsSynchroExplainUnitView : UserControl
    {
        public MathsSynchroExplainUnitView()
        {
            InitializeComponent();
        }
    }
}
