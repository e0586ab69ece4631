/*
 * Routes grade, press and course-item events from the markup to the add-course view model, whose
 * methods are called here without being awaited.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    public partial class AddCourseView : UserControl
    {
        public AddCourseView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Casts DataContext on each use, so a DataContext of any other type throws when a handler
        /// runs.
        /// </summary>
        private AddCourseViewModel Vm => (AddCourseViewModel)DataContext;

        private void GradeSelectionChanged(object sender, SelectionChangedEventArgs e) => _ = Vm.SelectedGradeInfo();

        private void PressSelectionChanged(object sender, SelectionChangedEventArgs e) => _ = Vm.SelectedPressInfo();

        private void CourseClick(object sender, RoutedEventArgs e) => _ = Vm.SelectedCourseBook((CourseInfoEx)((FrameworkElement)sender).DataContext);
    }
}
