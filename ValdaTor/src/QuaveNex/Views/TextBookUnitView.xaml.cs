/*
 * On a unit click, passes the clicked element's DataContext, cast to CourseUnitTable, to the view
 * model, which ignores null.
 */
using QuaveNex.ViewModels;
using RenraVex.Tables;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    public partial class TextBookUnitView : UserControl
    {
        public TextBookUnitView()
        {
            InitializeComponent();
        }

        private void UnitClick(object sender, RoutedEventArgs e) => _ = ((TextBookUnitViewModel)DataContext).SelectedUnitInfo((CourseUnitTable)((FrameworkElement)sender).DataContext);
    }
}
