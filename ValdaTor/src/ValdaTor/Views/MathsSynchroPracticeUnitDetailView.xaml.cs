/*
 * Code-behind for a WPF user control; all its constructor does is build the elements declared in
 * its XAML.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// MathsSynchroPracticeUnitDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class MathsSynchroPracticeUnitDetailView : UserControl
    {
        public MathsSynchroPracticeUnitDetailView()
        {
            InitializeComponent();
        }
    }
}
