/*
 * WPF user control whose code-behind only calls InitializeComponent to build its XAML-defined
 * content.
 */
using System.Windows.Controls;
using Autofac;
using Caliburn.Micro;


namespace ValdaTor.Views
{
    /// <summary>
    /// SpeakingTestUnitView.xaml 的交互逻辑
    /// </summary>
    public partial class SpeakingTestUnitView : UserControl
    {
        public SpeakingTestUnitView()
        {
            InitializeComponent();
        }
    }
}
