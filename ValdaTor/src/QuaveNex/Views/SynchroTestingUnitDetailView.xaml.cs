/*
 * On a type click, passes the clicked element's DataContext, cast to SynchroTestingUnitTypeInfo,
 * to the page's view model. Either cast throws if the type does not match.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    public partial class SynchroTestingUnitDetailView : UserControl
    {
        public SynchroTestingUnitDetailView()
        {
            InitializeComponent();
        }

        private void TypeClick(object sender, RoutedEventArgs e) => _ = ((SynchroTestingUnitDetailViewModel)DataContext).SelectedTypeInfo((SynchroTestingUnitTypeInfo)((FrameworkElement)sender).DataContext);
    }
}
