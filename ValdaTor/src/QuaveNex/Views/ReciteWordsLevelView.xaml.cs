/*
 * Passes mouse-up, prompt-close and level clicks on the level screen to the view model; the
 * handler for more also hands over the mouse args.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ReciteWordsLevelView.xaml 的交互逻辑
    /// </summary>
    public partial class ReciteWordsLevelView : UserControl
    {
        public ReciteWordsLevelView()
        {
            InitializeComponent();
        }

        private ReciteWordsLevelViewModel Vm => (ReciteWordsLevelViewModel)DataContext;

        private void RootMouseLeftButtonUp(object sender, MouseButtonEventArgs e) => Vm.RootMouseLeftButtonUp();

        private void MoreMouseLeftButtonUp(object sender, MouseButtonEventArgs e) => Vm.ToMore(e);

        private void ClosePromptClick(object sender, RoutedEventArgs e) => Vm.ClosePrompt();

        private void LevelClick(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            // Tag must be a string holding an integer: a non-string Tag throws
            // InvalidCastException, and null or non-numeric text makes int.Parse throw.
            _ = Vm.LevelMouseLeftButtonUp((LevelRowInfo)button.DataContext, int.Parse((string)button.Tag));
        }
    }
}
