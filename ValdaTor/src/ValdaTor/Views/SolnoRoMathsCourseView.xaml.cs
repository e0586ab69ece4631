/*
 * A WPF user control whose code-behind only builds its layout from the XAML markup.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// SolnoRoMathsCourseView.xaml 的交互逻辑
    /// </summary>
    public partial class SolnoRoMathsCourseView : UserControl
    {
        public SolnoRoMathsCourseView()
        {
            InitializeComponent();
        }
    }
}
