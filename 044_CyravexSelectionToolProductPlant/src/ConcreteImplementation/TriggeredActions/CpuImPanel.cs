/*
 * Narrows the shared panel table to the order numbers that match the current placement, panel type
 * and connection, and offers them in the panel option. It reruns when any of those three inputs
 * changes.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class CpuImPanel : CpuImPanelBase
	{
		public CpuImPanel(ServiceWrapper serviceWrapper)
			: base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Placement";
				yield return "CpuImPanelType";
				yield return "Connection";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			UserSelectionConfiguratorOptionalString placementOption = StructureHelper.GetPcSystemDisplayPlacementOption(model);
			UserSelectionConfiguratorOptionalString panelTypeOption = StructureHelper.GetPcSystemDisplayPanelTypeOption(model);
			UserSelectionConfiguratorOptionalString connectionOption = StructureHelper.GetPcSystemDisplayConnectionOption(model);

			UserSelectionConfiguratorOptionalString panelOption = StructureHelper.GetPcSystemDisplayPanelOption(model);

			// For example, BuiltIn with Multitouch and Ethernet leaves 6AV7863-3MA20-0AA0 and
			// 6AV7863-4MA20-0AA0.
			IEnumerable<string> availablePanelMlfbs =
				Panels.Where(
					panel =>
					{
						// Placement is compared with no visibility check, so a panel survives only
						// if its placement key equals the current placement value.
						if (panel.Placement != placementOption.Value)
						{
							return false;
						}

						// Panel type and connection narrow the list only when their option is
						// visible and set; otherwise they let every panel through.
						if (panelTypeOption.Visible && panelTypeOption.HasValue && panel.PanelType != panelTypeOption.Value)
						{
							return false;
						}

						if (connectionOption.Visible && connectionOption.HasValue && panel.Connection != connectionOption.Value)
						{
							return false;
						}

						return true;
					})
					.Select(panel => panel.Mlfb);

			SetAvailableValuesAndSelectValue(panelOption, availablePanelMlfbs);
		}
	}
}
