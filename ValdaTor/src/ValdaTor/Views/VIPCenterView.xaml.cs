/*
 * WPF user control whose constructor only calls InitializeComponent to load its XAML.
 */
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// VIPCenterView.xaml 的交互逻辑
    /// </summary>
    public partial class VIPCenterView : UserControl
    {
        public VIPCenterView()
        {
            InitializeComponent();
        }
    }
}
