using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Views
{
	/// <summary>
	/// The network components page: the TIM module, the antennas of the network components and the teleservice.
	/// </summary>
	public partial class NetworkComponentsPageView : UserControl
	{
		public NetworkComponentsPageView()
		{
			InitializeComponent();
		}
	}
}
