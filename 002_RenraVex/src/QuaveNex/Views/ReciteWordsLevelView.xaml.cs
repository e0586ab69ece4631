using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ReciteWordsLevelView.xaml 的交互逻辑
    /// </summary>
    public partial class ReciteWordsLevelView : UserControl
    {
        /// <summary>
        /// Caliburn.Micro matches this view by name; renaming the class breaks the lookup.
        /// </summary>
        public ReciteWordsLevelView()
        {
            // Loads the XAML content so bindings and named elements are ready.
            InitializeComponent();
        }
    }
}
