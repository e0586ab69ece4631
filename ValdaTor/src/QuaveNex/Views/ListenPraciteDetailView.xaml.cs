/*
 * Handles answering and playback for a listening exercise: chosen options and fill-in text go to
 * the view model, and playback of the shared audio is held between the current topic's start and
 * end times.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ListenPraciteDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class ListenPraciteDetailView : UserControl
    {
        public ListenPraciteDetailView()
        {
            InitializeComponent();
        }

        private ListenPraciteDetailViewModel Vm => (ListenPraciteDetailViewModel)DataContext;

        private void OptionClick(object sender, RoutedEventArgs e) => Vm.SelectedOption((PraciteOptionInfo)((FrameworkElement)sender).DataContext);

        private void FillSubmitClick(object sender, RoutedEventArgs e) => Vm.SubmitFillAnswer(txtFill.Text);

        /// <summary>Plays the current topic's part of the chapter audio (milliseconds).</summary>
        private void PlayClick(object sender, RoutedEventArgs e)
        {
            if (Vm.CurrentTopic != null)
            {
                // Setting -1 first makes the value change even when the start time equals the
                // previous one, and the play flag is toggled from false to true for the same
                // reason.
                player.SetPlayTime = -1;
                player.SetPlayTime = Vm.CurrentTopic.TopicAudioStartTime;
                player.IsPlayMedia = false;
                player.IsPlayMedia = true;
            }
        }

        private void PlayerMediaDataChanged(object sender, SolnoroBaseEventArgs e)
        {
            // With no current topic, the lifted comparison with null is false, so playback is not
            // paused.
            if (!e.BoolValue && e.DoubleValue >= Vm.CurrentTopic?.TopicAudioEndTime)
            {
                player.IsPauseMedia = true;
                player.IsPauseMedia = false;
            }
        }
    }
}
