/*
 * Code-behind that forwards the speaking test page's control events to its view model, read from
 * DataContext on every call. Handlers that start async view-model methods discard the task and
 * return before it finishes.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    public partial class SpeakingTestDetailView : UserControl
    {
        public SpeakingTestDetailView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cast throws if DataContext is not a SpeakingTestDetailViewModel.
        /// </summary>
        private SpeakingTestDetailViewModel Vm => (SpeakingTestDetailViewModel)DataContext;

        private void SentenceSelectionChanged(object sender, SelectionChangedEventArgs e) => _ = Vm.SelectedSentence();

        private void PlayerMediaDataChanged(object sender, SolnoroBaseEventArgs e) => _ = Vm.MediaPositionHandle(e);

        private void RecordCompleted(object sender, EventArgs e) => _ = Vm.RecordFinished();

        private void CountDownTimerCompleted(object sender, EventArgs e) => Vm.CountTimeFinished();

        private void ResetTestClick(object sender, RoutedEventArgs e) => Vm.ResetTest();

        private void QuitTestClick(object sender, RoutedEventArgs e) => _ = Vm.QuitTest();
    }
}
