using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Views
{
	/// <summary>
	/// Shows a MallProductsConfiguratorViewModel; the code-behind only loads the XAML.
	/// </summary>
	public partial class MallProductsConfiguratorView : UserControl
	{
		public MallProductsConfiguratorView()
		{
			InitializeComponent();
		}
	}
}
