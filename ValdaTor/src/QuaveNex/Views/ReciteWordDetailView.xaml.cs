/*
 * Forwards player position events, error-word sound clicks and the reset-level button to the
 * word-detail view model, which it reads from DataContext.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ReciteWordDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class ReciteWordDetailView : UserControl
    {
        public ReciteWordDetailView()
        {
            InitializeComponent();
        }

        private ReciteWordDetailViewModel Vm => (ReciteWordDetailViewModel)DataContext;

        private void PlayerMediaDataChanged(object sender, SolnoroBaseEventArgs e) => Vm.MediaPositionHandle(e);

        /// <summary>
        /// The clicked element's DataContext must be an error-word item.
        /// </summary>
        private void ErrorWordImageSound(object sender, RoutedEventArgs e) => Vm.ErrorWordImageSound((ErrorWordDataInfo)((FrameworkElement)sender).DataContext);

        /// <summary>
        /// The returned value is discarded, so the click handler does not await it.
        /// </summary>
        private void ResetLevelButtonClick(object sender, RoutedEventArgs e) => _ = Vm.ResetLevelClick();
    }
}
