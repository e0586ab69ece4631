/*
 * Code-behind for a WPF user control; its constructor only builds the layout declared in XAML.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// ChineseCourseSelectionView.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseCourseSelectionView : UserControl
    {
        public ChineseCourseSelectionView()
        {
            InitializeComponent();
        }
    }
}
