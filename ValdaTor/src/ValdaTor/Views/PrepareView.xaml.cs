/*
 * WPF user control code-behind whose constructor just loads its XAML.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// PrepareView.xaml 的交互逻辑
    /// </summary>
    public partial class PrepareView : UserControl
    {
        public PrepareView()
        {
            InitializeComponent();
        }
    }
}
