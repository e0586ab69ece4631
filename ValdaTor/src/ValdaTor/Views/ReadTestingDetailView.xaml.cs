/*
 * Sealed WPF user control code-behind whose constructor only builds the element tree from its
 * XAML.
 */
using System.Windows.Controls;
using RalriRel;

namespace ValdaTor.Views
{
    /// <summary>
    /// ReadTestingDetailView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class ReadTestingDetailView : UserControl
    {
        public ReadTestingDetailView()
        {
            InitializeComponent();
        }
    }
}
