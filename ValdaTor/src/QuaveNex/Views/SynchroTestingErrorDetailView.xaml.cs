/*
 * Code-behind for a WPF view; its constructor just loads the markup.
 */
using Caliburn.Micro;

using QuaveNex.ViewModels;



namespace QuaveNex.Views
{
	/// <summary>
	/// SynchroTestingErrorDetailView.xaml 的交互逻辑
	/// </summary>
	public partial class SynchroTestingErrorDetailView
	{
		public SynchroTestingErrorDetailView()
		{
			InitializeComponent();
		}		
	}
}
