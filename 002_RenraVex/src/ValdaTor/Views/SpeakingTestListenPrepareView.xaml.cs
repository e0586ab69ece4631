namespace ValdaTor.Views
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Threading;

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
      // Loads the XAML and assigns spOpInfo; before this call that field is still null.
      this.InitializeComponent();
    }
  }
}
