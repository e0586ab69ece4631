/*
 * Forwards the synchronised test page's events to the view model taken from DataContext. Async
 * calls are started but not awaited, so each handler returns at once.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    public partial class SynchroTestingDetailView : UserControl
    {
        public SynchroTestingDetailView()
        {
            InitializeComponent();
        }

        private SynchroTestingDetailViewModel Vm => (SynchroTestingDetailViewModel)DataContext;

        private void TestingTopicCompleted(object sender, EventArgs e) => _ = Vm.TestingFinished();

        private void QuitClicked(object sender, EventArgs e) => _ = Vm.QuitSave();

        private void CloseClicked(object sender, EventArgs e) => Vm.CloseShow();

        private void TopicSelectionChanged(object sender, SolnoroBaseEventArgs e) => Vm.SelectedTopicNo(e);
    }
}
