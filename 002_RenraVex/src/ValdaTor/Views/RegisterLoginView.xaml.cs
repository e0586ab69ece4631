using System.Windows.Controls;

namespace ValdaTor.Views
{
    /// <summary>
    /// RegisterLoginView.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterLoginView : UserControl
    {
        /// <summary>
        /// Loads the XAML layout; named elements are usable only after this call.
        /// </summary>
        public RegisterLoginView()
        {
            InitializeComponent();
        }
    }
}
