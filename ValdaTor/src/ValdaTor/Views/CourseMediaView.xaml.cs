/*
 * WPF user control code-behind; the constructor loads the XAML, and nothing else runs here.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// CourseMediaView.xaml 的交互逻辑
    /// </summary>
    public partial class CourseMediaView : UserControl
    {
        public CourseMediaView()
        {
            InitializeComponent();
        }
    }
}
