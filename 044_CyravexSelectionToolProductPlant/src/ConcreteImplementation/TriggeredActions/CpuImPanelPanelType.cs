/*
 * Offers the panel type keys found in panel table rows whose placement equals the current
 * placement, and reruns only when placement changes.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class CpuImPanelPanelType : CpuImPanelBase
	{
		public CpuImPanelPanelType(ServiceWrapper serviceWrapper)
			: base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Placement";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			UserSelectionConfiguratorOptionalString placementOption = StructureHelper.GetPcSystemDisplayPlacementOption(model);
			UserSelectionConfiguratorOptionalString panelTypeOption = StructureHelper.GetPcSystemDisplayPanelTypeOption(model);

			// No Distinct is applied: FullyEnclosed yields just Multitouch, while BuiltIn yields
			// Display, Touch and Multitouch with repeats.
			IEnumerable<string> availablePanels =
				Panels.Where(
					panel => panel.Placement == placementOption.Value)
					.Select(panel => panel.PanelType);

			SetAvailableValuesAndSelectValue(panelTypeOption, availablePanels);
		}
	}
}
