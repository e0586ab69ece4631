/*
 * Code-behind of a WPF user control that holds no logic beyond loading XAML.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// OtherContentView.xaml 的交互逻辑
    /// </summary>
    public partial class OtherContentView : UserControl
    {
        public OtherContentView()
        {
            InitializeComponent();
        }
    }
}
