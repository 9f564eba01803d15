using System.Windows.Controls;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Views
{
	/// <summary>
	/// The system page: the controller, protocol, network types, redundancy and the antennas of the processor.
	/// </summary>
	public partial class SystemPageView : UserControl
	{
		public SystemPageView()
		{
			InitializeComponent();
		}
	}
}
