using System.Windows.Controls;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ImportConfigurator.Views
{
	/// <summary>
	/// The import configurator: conflicts, order number conversion, accessories, unknown devices and the result, page by page.
	/// </summary>
	public partial class ImportConfiguratorMainView : UserControl
	{
		public ImportConfiguratorMainView()
		{
			InitializeComponent();
		}
	}
}
