/*
 * WPF user control code-behind that only calls InitializeComponent to build the element tree from
 * XAML.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// MathsSynchroPracticeDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class MathsSynchroPracticeDetailView : UserControl
    {
        public MathsSynchroPracticeDetailView()
        {
            InitializeComponent();
        }
    }
}
