/*
 * Loads a WPF user control and re-lays out two named elements each time its grid changes size.
 */
using System.Windows;
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// SpeakingWorkResultView.xaml 的交互逻辑
    /// </summary>
    public partial class SpeakingWorkResultView : UserControl
    {
        public SpeakingWorkResultView()
        {
            InitializeComponent();
        }

        private void GridContentSizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Read before gdLeft.Margin is reset: it is (width - 760) / 2 while the old left
            // margin is 0, and 0 otherwise, so a width of 1000 gives 120.
            var left = new Thickness(gdLeft.Margin.Left == 0 ? (e.NewSize.Width - 760) / 2 : 0, 0, 0, 0);

            gdLeft.Margin = new Thickness((e.NewSize.Width - 760) / 2, 0, 0, 0);

            cmtControl.MaskMargin = new Thickness(cmtControl.ActualWidth - e.NewSize.Width - left.Left, -60, 0, -54);
        }
    }
}
