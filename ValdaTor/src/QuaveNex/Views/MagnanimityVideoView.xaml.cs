/*
 * Drives a video playlist: it starts the article named by the view model's play id when that id
 * updates, moves to the next article when playback reports an end, and forwards resource, episode,
 * comment and praise events.
 */
using System.Linq;
using System.Windows.Data;
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// MagnanimityVideoView.xaml 的交互逻辑
    /// </summary>
    public partial class MagnanimityVideoView : UserControl
    {
        public MagnanimityVideoView()
        {
            InitializeComponent();
        }

        private MagnanimityVideoViewModel Vm => (MagnanimityVideoViewModel)DataContext;

        private void ResourceSelectionChanged(object sender, SelectionChangedEventArgs e) => Vm.SelectedResouceInfo();

        private void SelectionClick(object sender, RoutedEventArgs e) => Vm.SelectedSelectionInfo((ProgramSelectionsInfo)((FrameworkElement)sender).DataContext);

        private void CommentMouseLeftButtonUp(object sender, MouseButtonEventArgs e) => Vm.SelectedCommentInfo((ProgramCommentInfoEx)((FrameworkElement)sender).DataContext);

        private void PraiseMouseLeftButtonUp(object sender, MouseButtonEventArgs e) => _ = Vm.PraiseClick(e, (ProgramCommentInfoEx)((FrameworkElement)sender).DataContext);

        private void PlayVideoIdUpdated(object sender, DataTransferEventArgs e)
        {
            // The article chosen on opening starts playing, unless it has to be paid for first.
            var item = Vm.ResourcePlayList?.FirstOrDefault(p => p.ArticleId == Vm.PlayVideoId);
            // Runs only while SelectedResourceIndex is below 0; a null list or an id not in it
            // leaves item null, so nothing plays.
            if (Vm.SelectedResourceIndex < 0 && item != null && !item.IsWantPay)
            {
                Vm.NextContentPlay(new SolnoroBaseEventArgs { IntValue = item.ArticleId });
            }
        }

        private void PlayerMediaDataChanged(object sender, SolnoroBaseEventArgs e)
        {
            // At the end of an article the next one in the list is played.
            var list = Vm.ResourcePlayList;
            var next = Vm.SelectedResourceIndex + 1;
            // The check next > 0 skips the case of no selection (index -1); with index 2 in a list
            // of 5, list[3] plays, and at index 4 next is 5, so playback stops.
            if (e.BoolValue && list != null && next > 0 && next < list.Count)
            {
                Vm.NextContentPlay(new SolnoroBaseEventArgs { IntValue = list[next].ArticleId });
            }
        }
    }
}
