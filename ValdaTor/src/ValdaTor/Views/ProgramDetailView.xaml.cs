/*
 * Code-behind for a WPF user control whose constructor only loads the paired XAML layout.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// ProgramDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class ProgramDetailView : UserControl
    {
        public ProgramDetailView()
        {
            InitializeComponent();
        }
    }
}
