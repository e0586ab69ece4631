/*
 * WPF user control code-behind; the constructor builds the XAML layout and nothing more.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// ModifyAccountView.xaml 的交互逻辑
    /// </summary>
    public partial class ModifyAccountView : UserControl
    {
        public ModifyAccountView()
        {
            InitializeComponent();
        }
    }
}
