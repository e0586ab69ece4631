using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// RetrievePasswordView.xaml 的交互逻辑
    /// </summary>
    public partial class RetrievePasswordView : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; named elements are usable only after InitializeComponent.
        /// </summary>
        public RetrievePasswordView()
        {
            InitializeComponent();
        }
    }
}
