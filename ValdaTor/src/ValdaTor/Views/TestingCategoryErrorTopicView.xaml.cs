/*
 * WPF user control code-behind; the constructor builds the control from XAML and nothing else runs
 * here.
 */
using System.Windows.Controls;
using RenraVex;

namespace ValdaTor.Views
{
    /// <summary>
    /// TestingCategoryErrorTopicView.xaml 的交互逻辑
    /// </summary>
    public partial class TestingCategoryErrorTopicView : UserControl
    {
        public TestingCategoryErrorTopicView()
        {
            InitializeComponent();
        }
    }
}
