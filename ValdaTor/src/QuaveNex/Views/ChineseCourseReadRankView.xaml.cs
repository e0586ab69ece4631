/*
 * Opens a user's work when its entry in the rank list is clicked, handing the bound rank entry to
 * the view model.
 */
using QuaveNex.ViewModels;
using RenraVex;
using System.Windows;
using System.Windows.Controls;

namespace QuaveNex.Views
{
    /// <summary>
    /// ChineseCourseReadRankView.xaml 的交互逻辑
    /// </summary>
    public partial class ChineseCourseReadRankView : UserControl
    {
        public ChineseCourseReadRankView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both casts throw if either DataContext has an unexpected type.
        /// </summary>
        private void UserWorkClick(object sender, RoutedEventArgs e) => _ = ((ChineseCourseReadRankViewModel)DataContext).ViewUserWork((ChineseCourseReadRankUserInfoEx)((FrameworkElement)sender).DataContext);
    }
}
