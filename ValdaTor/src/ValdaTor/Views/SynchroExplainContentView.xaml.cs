/*
 * Loads a WPF user control and hands media player data-change events to its view model.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using RalriRel;

namespace ValdaTor.Views
{
    /// <summary>
    /// SynchroExplainContentView.xaml 的交互逻辑
    /// </summary>
    public partial class SynchroExplainContentView : UserControl
    {
        public SynchroExplainContentView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// async void lets the handler await PlayEnded; only events with BoolValue true reach the
        /// view model.
        /// </summary>
        private async void PlayerMediaDataChanged(object sender, RenraVex.SolnoroBaseEventArgs e)
        {
            if (e.BoolValue)
            {
                await ((ViewModels.SynchroExplainContentViewModel)DataContext).PlayEnded(e);
            }
        }
    }
}
