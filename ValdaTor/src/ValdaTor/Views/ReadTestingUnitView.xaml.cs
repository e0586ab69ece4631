/*
 * Sealed WPF user control that does nothing beyond loading its XAML in the constructor.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// ReadTestingUnitView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class ReadTestingUnitView : UserControl
    {
        public ReadTestingUnitView()
        {
            InitializeComponent();
        }
    }
}
