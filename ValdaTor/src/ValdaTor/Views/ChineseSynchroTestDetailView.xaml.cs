/*
 * WPF user control code-behind holding no logic: the constructor just loads the XAML-defined
 * element tree.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// ChineseSynchroTestDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseSynchroTestDetailView : UserControl
    {
        public ChineseSynchroTestDetailView()
        {
            InitializeComponent();
        }
    }
}
