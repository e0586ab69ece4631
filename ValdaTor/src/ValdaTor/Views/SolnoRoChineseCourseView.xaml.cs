/*
 * Code-behind for a WPF user control; the constructor loads its XAML and adds no behavior.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// SolnoRoChineseCourseView.xaml 的交互逻辑
    /// </summary>
    public partial class SolnoRoChineseCourseView : UserControl
    {
        public SolnoRoChineseCourseView()
        {
            InitializeComponent();
        }
    }
}
