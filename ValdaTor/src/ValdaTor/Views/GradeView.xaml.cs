/*
 * WPF user control whose code-behind does nothing but load its XAML.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// GradeView.xaml 的交互逻辑
    /// </summary>
    public partial class GradeView : UserControl
    {
        public GradeView()
        {
            InitializeComponent();
        }
    }
}
