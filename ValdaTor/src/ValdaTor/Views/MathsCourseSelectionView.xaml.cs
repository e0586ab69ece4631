/*
 * A WPF user control's code-behind: its constructor loads the XAML layout and adds no behavior.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// MathsCourseSelectionView.xaml 的交互逻辑
    /// </summary>
    public partial class MathsCourseSelectionView : UserControl
    {
        public MathsCourseSelectionView()
        {
            InitializeComponent();
        }
    }
}
