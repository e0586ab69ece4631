/*
 * Code-behind that only loads its XAML markup through InitializeComponent, adding no logic of its
 * own.
 */
using ValdaTor.ViewModels;
using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// HomeView.xaml 的交互逻辑
    /// </summary>
    public partial class HomeView : UserControl
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
