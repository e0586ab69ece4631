/*
 * Keeps the type list's selection in step with the view model and forwards type changes and album
 * clicks to it.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// EnglishPictureBookView.xaml 的交互逻辑
    /// </summary>
    public partial class EnglishPictureBookView : UserControl
    {
        public EnglishPictureBookView()
        {
            InitializeComponent();
        }

        private EnglishPictureBookViewModel Vm => (EnglishPictureBookViewModel)DataContext;

        /// <summary>
        /// When a binding refreshes the list, the view model's index is applied again; if it
        /// differs, SelectionChanged follows and calls SelectedTypeInfo.
        /// </summary>
        private void TypeListUpdated(object sender, DataTransferEventArgs e) => ((ListBox)sender).SelectedIndex = Vm.SelectedTypeIndex;

        private void TypeSelectionChanged(object sender, SelectionChangedEventArgs e) => _ = Vm.SelectedTypeInfo();

        private void AlbumClick(object sender, RoutedEventArgs e) => _ = Vm.SelectedAlbumInfo((EnglishPictureBookAlbumInfoEx)((FrameworkElement)sender).DataContext);
    }
}
