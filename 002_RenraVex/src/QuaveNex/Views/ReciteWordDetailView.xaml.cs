using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ReciteWordDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class ReciteWordDetailView : UserControl
    {
        /// <summary>
        /// Caliburn.Micro resolves this view by name, so it must match its view model.
        /// </summary>
        public ReciteWordDetailView()
        {
            // Creates the XAML tree; named elements are null before this call.
            InitializeComponent();
        }
    }
}
