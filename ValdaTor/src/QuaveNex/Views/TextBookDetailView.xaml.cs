/*
 * Code-behind for the textbook detail page that only loads its markup.
 */
using System.Windows.Controls;

namespace QuaveNex.Views
{
    public partial class TextBookDetailView : UserControl
    {
        public TextBookDetailView()
        {
            InitializeComponent();
        }
    }
}
