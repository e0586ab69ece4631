/*
 * Code-behind for a WPF user control that only loads its XAML-declared content.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// DynamicPlaceView.xaml 的交互逻辑
    /// </summary>
    public partial class DynamicPlaceView : UserControl
    {
        public DynamicPlaceView()
        {
            InitializeComponent();
        }
    }
}
