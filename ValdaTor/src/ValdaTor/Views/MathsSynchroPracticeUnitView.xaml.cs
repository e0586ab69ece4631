/*
 * A WPF user control whose code-behind only loads the layout from its XAML file.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// MathsSynchroPracticeUnitView.xaml 的交互逻辑
    /// </summary>
    public partial class MathsSynchroPracticeUnitView : UserControl
    {
        public MathsSynchroPracticeUnitView()
        {
            InitializeComponent();
        }
    }
}
