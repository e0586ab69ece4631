/*
 * Centres a 760-wide left panel on each content resize, shifts the comment control's mask to
 * match, and forwards player events.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ChineseCourseReadWorkResultView.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseCourseReadWorkResultView : UserControl
    {
        public ChineseCourseReadWorkResultView()
        {
            InitializeComponent();
        }

        private void GridContentSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // s is read before the margin changes: at a left margin of 0 and a width of 1000 it is
            // 120, and once the margin is set it is 0.
            var s = gdLeft.Margin.Left == 0 ? (e.NewSize.Width - 760) / 2 : 0;
            gdLeft.Margin = new Thickness((e.NewSize.Width - 760) / 2, 0, 0, 0);
            cmtControl.MaskMargin = new Thickness(cmtControl.ActualWidth - e.NewSize.Width - s, -60, 0, -54);
        }

        private void PlayerMediaDataChanged(object sender, RenraVex.SolnoroBaseEventArgs e) => ((ViewModels.ChineseCourseReadWorkResultViewModel)DataContext).MediaPositionHandle(e);
    }
}
