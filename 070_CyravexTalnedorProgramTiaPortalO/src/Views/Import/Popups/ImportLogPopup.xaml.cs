using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Views.Import.Popups
{
	/// <summary>
	/// Names the log file of an import; clicking it shows the file.
	/// </summary>
	public partial class ImportLogPopup : PopupControl
	{
		public ImportLogPopup()
		{
			InitializeComponent();
		}
	}
}
