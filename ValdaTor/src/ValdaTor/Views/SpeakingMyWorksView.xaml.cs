/*
 * WPF user control code-behind that only loads its XAML; all content comes from the markup.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// SpeakingMyWorksView.xaml 的交互逻辑
    /// </summary>
    public partial class SpeakingMyWorksView : UserControl
    {
        public SpeakingMyWorksView()
        {
            InitializeComponent();
        }
    }
}
