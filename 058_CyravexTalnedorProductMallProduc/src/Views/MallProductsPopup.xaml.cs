using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Talnedor.Product.MallProductsConfigurator.Views
{
	/// <summary>
	/// The popup that shows the mall's web configurator; its content comes from
	/// MallProductsContentViewModel.
	/// </summary>
	public partial class MallProductsPopup : PopupControl
	{
		public MallProductsPopup()
		{
			InitializeComponent();
		}
	}
}
