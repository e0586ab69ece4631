/*
 * Reloads content when the program type changes and opens a program when one is clicked, in both
 * cases through the magnanimity view model.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// MagnanimityView.xaml 的交互逻辑
    /// </summary>
    public partial class MagnanimityView : UserControl
    {
        public MagnanimityView()
        {
            InitializeComponent();
        }

        private MagnanimityViewModel Vm => (MagnanimityViewModel)DataContext;

        private void TypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first selection comes from the view model's own initial load.
            if (e.RemovedItems.Count > 0)
            {
                // Reached only when RemovedItems is non-empty, meaning a previous type was
                // deselected, so a selection made from nothing does not reload.
                _ = Vm.SelectedTypeInfo();
            }
        }

        private void ProgramClick(object sender, RoutedEventArgs e) => _ = Vm.SelectedRescourceInfo((MostResourceProgramInfo)((FrameworkElement)sender).DataContext);
    }
}
