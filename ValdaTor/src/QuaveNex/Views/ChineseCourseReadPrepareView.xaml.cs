/*
 * Forwards two events to the read-prepare view model without handling them itself: player position
 * changes and the end of a countdown timer.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ChineseCourseReadPrepareView.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseCourseReadPrepareView : UserControl
    {
        public ChineseCourseReadPrepareView()
        {
            InitializeComponent();
        }

        private ChineseCourseReadPrepareViewModel Vm => (ChineseCourseReadPrepareViewModel)DataContext;

        private void PlayerMediaDataChanged(object sender, SolnoroBaseEventArgs e) => Vm.MediaPositionHandle(e);

        /// <summary>
        /// The timer's event args are ignored, since only its completion matters.
        /// </summary>
        private void CountDownTimerCompleted(object sender, EventArgs e) => Vm.CountTimeFinished();
    }
}
