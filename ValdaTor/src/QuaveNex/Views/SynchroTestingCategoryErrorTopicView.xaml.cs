/*
 * WPF code-behind whose constructor only loads its XAML markup.
 */
using System.Windows.Controls.Primitives;

using QuaveNex.ViewModels;



namespace QuaveNex.Views
{
	/// <summary>
	/// SynchroTestingCategoryErrorTopicView.xaml 的交互逻辑
	/// </summary>
	public partial class SynchroTestingCategoryErrorTopicView
	{
		public SynchroTestingCategoryErrorTopicView()
		{
			// Named elements declared in the markup exist only after this returns.
			InitializeComponent();
		}
	}
}
