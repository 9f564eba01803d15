using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Views
{
	/// <summary>
	/// Shows a MallProductArticleViewModel; the code-behind only loads the XAML.
	/// </summary>
	public partial class MallProductArticleView : UserControl
	{
		public MallProductArticleView()
		{
			InitializeComponent();
		}
	}
}
