using System.Windows.Controls;

namespace Cyravex.SelectionTool.Product.ProductSearch.Views
{
	/// <summary>
	/// The product search (MainViewModel): its filters and results.
	/// </summary>
	public partial class MainView : UserControl
	{
		public MainView()
		{
			InitializeComponent();
		}
	}
}
