/*
 * Panel control configurator popup whose constructor discards the close command created by the
 * base, so ClosePopupCommand stays null.
 */
using Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Core;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.ViewModels.Popups
{
	public class PanelControlConfiguratorViewModel : BasePopupViewModel
	{
		public PanelControlConfiguratorViewModel(ConfiguratorCore core) : base(core, PopupTypes.PanelControlConfigurator)
		{
			ClosePopupCommand = null;
		}

	}
}
