/*
 * WPF view code-behind; construction does nothing beyond loading its XAML.
 */
using Caliburn.Micro;


namespace QuaveNex.Views
{
	/// <summary>
	/// SynchroTestingErrorBookView.xaml 的交互逻辑
	/// </summary>
	public partial class SynchroTestingErrorBookView
	{
		public SynchroTestingErrorBookView()
		{
			InitializeComponent();
		}
	}
}
