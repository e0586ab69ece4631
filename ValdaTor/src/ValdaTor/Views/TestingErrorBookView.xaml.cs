/*
 * Sealed WPF user control that only loads its XAML markup when constructed.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// TestingErrorBookView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class TestingErrorBookView : UserControl
    {
        public TestingErrorBookView()
        {
            InitializeComponent();
        }
    }
}
