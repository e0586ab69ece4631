/*
 * Routes left-button releases on a course item, or on its delete control, to the view model. Each
 * passes the element's DataContext cast to CourseInfoEx; delete also passes the mouse event args.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuaveNex.Views
{
    public partial class TextBookManagerView : UserControl
    {
        public TextBookManagerView()
        {
            InitializeComponent();
        }

        private TextBookManagerViewModel Vm => (TextBookManagerViewModel)DataContext;

        private void CourseMouseLeftButtonUp(object sender, MouseButtonEventArgs e) => _ = Vm.TextBookClick((CourseInfoEx)((FrameworkElement)sender).DataContext);

        private void DeleteMouseLeftButtonUp(object sender, MouseButtonEventArgs e) => _ = Vm.DeleteTextBook((CourseInfoEx)((FrameworkElement)sender).DataContext, e);
    }
}
