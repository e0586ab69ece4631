using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// MagnanimityView.xaml 的交互逻辑
    /// </summary>
    public partial class MagnanimityView : UserControl
    {
        /// <summary>
        /// Caliburn.Micro matches this view to its view model by name.
        /// </summary>
        public MagnanimityView()
        {
            // Loads the XAML tree; named elements exist only after this.
            InitializeComponent();
        }
    }
}
