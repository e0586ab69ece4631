using System.Windows.Controls;
using ValdaTor.ViewModels;

namespace ValdaTor.Views
{
    /// <summary>
    /// TestingErrorBookView.xaml 的交互逻辑
    /// </summary>
    public sealed partial class TestingErrorBookView : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; named elements are usable only after InitializeComponent.
        /// </summary>
        public TestingErrorBookView()
        {
            InitializeComponent();
        }

        /// <summary>The first selection comes from the bound index while the page loads, which loads the list itself.</summary>
        private void HeaderSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.RemovedItems.Count > 0)
            {
                _ = ((TestingErrorBookViewModel)DataContext).SelectedHeader();
            }
        }
    }
}
