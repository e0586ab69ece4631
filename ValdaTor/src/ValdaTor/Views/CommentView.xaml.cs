/*
 * A WPF user control with no code beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// CommentView.xaml 的交互逻辑
    /// </summary>
    public partial class CommentView : UserControl
    {
        public CommentView()
        {
            InitializeComponent();
        }
    }
}
