using System.Windows.Controls;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Views.Export
{
	/// <summary>
	/// The export popup: whether the project goes to TIA Portal without its accessories, and the export to an AML file.
	/// </summary>
	public partial class ExportView : UserControl
	{
		public ExportView()
		{
			InitializeComponent();
		}
	}
}
