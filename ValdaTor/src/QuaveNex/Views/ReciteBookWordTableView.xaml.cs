/*
 * Connects the unit list, word items and dictation control to the word-table view model: unit
 * selection is restored after list updates and forwarded on change, word and sound clicks pass the
 * bound word, and dictation completion is reported.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ReciteBookWordTableView.xaml 的交互逻辑
    /// </summary>
    public partial class ReciteBookWordTableView : UserControl
    {
        public ReciteBookWordTableView()
        {
            InitializeComponent();
        }

        private ReciteBookWordTableViewModel Vm => (ReciteBookWordTableViewModel)DataContext;

        /// <summary>
        /// Reapplying the stored index after a binding update may raise SelectionChanged, which
        /// then calls SelectedUnitInfo.
        /// </summary>
        private void UnitListUpdated(object sender, DataTransferEventArgs e) => ((ListBox)sender).SelectedIndex = Vm.SelectedUnitIndex;

        private void UnitSelectionChanged(object sender, SelectionChangedEventArgs e) => _ = Vm.SelectedUnitInfo();

        private void ImageSoundClick(object sender, RoutedEventArgs e) => _ = Vm.ImageSoundClick((CourseWordsItemInfo)((FrameworkElement)sender).DataContext);

        private void WordClick(object sender, RoutedEventArgs e) => Vm.SelectedWordInfo((CourseWordsItemInfo)((FrameworkElement)sender).DataContext);

        private void UnitDictateCompleted(object sender, EventArgs e) => Vm.DictateFinished();
    }
}
