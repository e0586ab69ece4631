/*
 * Builds a WPF user control from its XAML; the code-behind holds no logic.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// TestingErrorDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class TestingErrorDetailView : UserControl
    {
        public TestingErrorDetailView()
        {
            InitializeComponent();
        }
    }
}
