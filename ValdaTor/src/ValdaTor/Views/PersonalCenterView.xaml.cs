/*
 * A WPF user control; its code-behind only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// PersonalCenterView.xaml 的交互逻辑
    /// </summary>
    public partial class PersonalCenterView : UserControl
    {
        public PersonalCenterView()
        {
            InitializeComponent();
        }
    }
}
