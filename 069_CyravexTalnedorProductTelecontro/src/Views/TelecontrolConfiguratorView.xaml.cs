using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Views
{
	/// <summary>
	/// The configurator: its pages to choose from, the chosen page, the edit area and the popups the core opens.
	/// </summary>
	public partial class TelecontrolConfiguratorView : UserControl
	{
		public TelecontrolConfiguratorView()
		{
			InitializeComponent();
		}
	}
}
