/*
 * Passes player position events and music item clicks to the pre-publish view model, which it
 * reads from DataContext each time.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ChineseCourseReadPrePublishView.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseCourseReadPrePublishView : UserControl
    {
        public ChineseCourseReadPrePublishView()
        {
            InitializeComponent();
        }

        private ChineseCourseReadPrePublishViewModel Vm => (ChineseCourseReadPrePublishViewModel)DataContext;

        /// <summary>
        /// The event args go through unchanged, and the view model decides what the position means.
        /// </summary>
        private void PlayerMediaDataChanged(object sender, SolnoroBaseEventArgs e) => Vm.MediaPositionHandle(e);

        /// <summary>
        /// The clicked element's DataContext must be a music item.
        /// </summary>
        private void MusicClick(object sender, RoutedEventArgs e) => _ = Vm.SelectedMusicInfo((ChineseCourseMusicInfoEx)((FrameworkElement)sender).DataContext);
    }
}
