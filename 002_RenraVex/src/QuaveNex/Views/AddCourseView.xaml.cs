using System.Windows.Controls;

namespace QuaveNex.Views
{
    public partial class AddCourseView : UserControl
    {
        /// <summary>
        /// Caliburn.Micro pairs this view with its view model by name, so renaming the class breaks
        /// lookup.
        /// </summary>
        public AddCourseView()
        {
            // Builds the XAML element tree; runs before any named element is used.
            InitializeComponent();
        }
    }
}
