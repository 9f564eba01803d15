using System.Windows.Controls;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Views.Import
{
	/// <summary>
	/// The import popup: the import configurator of the loaded AML file.
	/// </summary>
	public partial class ImportView : UserControl
	{
		public ImportView()
		{
			InitializeComponent();
		}
	}
}
