/*
 * Code-behind for a WPF view; it only loads its XAML layout.
 */
using QuaveNex.ViewModels;



namespace QuaveNex.Views
{
	/// <summary>
	/// SolnoRoEnglishCourseView.xaml 的交互逻辑
	/// </summary>
	public partial class SolnoRoEnglishCourseView
	{
		public SolnoRoEnglishCourseView()
		{
			InitializeComponent();
		}

	}
}
