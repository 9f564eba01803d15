/*
 * Empty popup view model for the AML file load error popup.
 */
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.ViewModels.Import.Popups
{
	public class LoadFileErrorPopupViewModel : BasePopupViewModel
	{
	}
}
