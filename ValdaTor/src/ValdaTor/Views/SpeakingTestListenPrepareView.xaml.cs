/*
 * Forwards events raised by controls in the XAML to the view model, looking up the sentence each
 * event is about from the sending element's DataContext. Sentence events pass that SentenceInfo
 * along, while media position changes pass only the event data.
 */
namespace ValdaTor.Views
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using System.Windows.Threading;
  using RenraVex;
  using ValdaTor.ViewModels;

  /// <summary>
  /// SpeakingTestListenPrepareView.xaml 的交互逻辑
  /// </summary>
  public partial class SpeakingTestListenPrepareView : UserControl
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="SpeakingTestListenPrepareView"/> class.
    /// </summary>
    public SpeakingTestListenPrepareView()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Casts on every access, so the view's DataContext must already be this view model when any
    /// handler fires.
    /// </summary>
    private SpeakingTestListenPrepareViewModel Vm => (SpeakingTestListenPrepareViewModel)this.DataContext;

    /// <summary>
    /// The sender must be a FrameworkElement bound to a SentenceInfo, such as an item in a sentence
    /// template, or the cast throws.
    /// </summary>
    private static SentenceInfo Sentence(object sender) => (SentenceInfo)((FrameworkElement)sender).DataContext;

    /// <summary>
    /// The returned value is discarded, so the handler neither waits for nor checks it.
    /// </summary>
    private void PlayerMediaDataChanged(object sender, SolnoroBaseEventArgs e) => _ = this.Vm.MediaPositionHandle(e);

    private void SentenceMouseLeftButtonUp(object sender, MouseButtonEventArgs e) => _ = this.Vm.SelectedSentence(Sentence(sender));

    private void RecordCompleted(object sender, EventArgs e) => _ = this.Vm.RecordFinished(Sentence(sender));

    private void Recording(object sender, EventArgs e) => this.Vm.RecordingHandle(Sentence(sender));

    private void PlayRecordVoicing(object sender, SolnoroBaseEventArgs e) => _ = this.Vm.PlayRecordVoice(Sentence(sender), e);

    private void PlayVoicing(object sender, SolnoroBaseEventArgs e) => _ = this.Vm.PlayVoice(Sentence(sender), e);
  }
}
