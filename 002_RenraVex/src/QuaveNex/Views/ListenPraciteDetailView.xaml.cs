using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ListenPraciteDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class ListenPraciteDetailView : UserControl
    {
        /// <summary>
        /// Caliburn.Micro pairs this view to its view model by name, so keep the spelling
        /// consistent.
        /// </summary>
        public ListenPraciteDetailView()
        {
            // Builds the XAML tree before the control is displayed.
            InitializeComponent();
        }
    }
}
