/*
 * Code-behind of a WPF user control whose constructor only loads its XAML markup via
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// ChineseSynchroTestUnitView.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseSynchroTestUnitView : UserControl
    {
        public ChineseSynchroTestUnitView()
        {
            InitializeComponent();
        }
    }
}
