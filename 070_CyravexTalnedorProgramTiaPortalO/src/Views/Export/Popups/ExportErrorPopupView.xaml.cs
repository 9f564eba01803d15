using Cyravex.Windows.Prism.Popup.Controls;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Views.Export.Popups
{
	/// <summary>
	/// Tells that the export for TIA Portal failed.
	/// </summary>
	public partial class ExportErrorPopupView : PopupControl
	{
		public ExportErrorPopupView()
		{
			InitializeComponent();
		}
	}
}
