/*
 * Offers the connection keys found in panel table rows that match the current placement and, when
 * it is visible and set, the current panel type. It reruns when placement or panel type changes,
 * but not when the connection itself changes.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class CpuImPanelConnection : CpuImPanelBase
	{
		public CpuImPanelConnection(ServiceWrapper serviceWrapper)
			: base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "Placement";
				yield return "CpuImPanelType";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			UserSelectionConfiguratorOptionalString placementOption = StructureHelper.GetPcSystemDisplayPlacementOption(model);
			UserSelectionConfiguratorOptionalString panelTypeOption = StructureHelper.GetPcSystemDisplayPanelTypeOption(model);
			UserSelectionConfiguratorOptionalString connectionOption = StructureHelper.GetPcSystemDisplayConnectionOption(model);

			// Connections are projected without Distinct, so duplicates reach the option: BuiltIn
			// with Touch yields DviDisplayPort three times and ThinClient four times.
			IEnumerable<string> availablePanels =
				Panels.Where(
					panel =>
						panel.Placement == placementOption.Value &&
						(!panelTypeOption.Visible || !panelTypeOption.HasValue || panel.PanelType == panelTypeOption.Value))
					.Select(panel => panel.Connection);

			SetAvailableValuesAndSelectValue(connectionOption, availablePanels);
		}
	}
}
