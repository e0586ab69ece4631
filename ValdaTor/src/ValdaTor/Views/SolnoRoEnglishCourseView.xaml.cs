/*
 * WPF user control code-behind: InitializeComponent builds the elements from XAML, and nothing
 * else runs.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// SolnoRoEnglishCourseView.xaml 的交互逻辑
    /// </summary>
    public partial class SolnoRoEnglishCourseView : UserControl
    {
        public SolnoRoEnglishCourseView()
        {
            InitializeComponent();
        }
    }
}
