/*
 * Empty popup view model for the popup shown when an export fails.
 */
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ViewModels.Export.Popups
{
	internal class ExportErrorPopupViewModel: BasePopupViewModel
	{
	}
}
