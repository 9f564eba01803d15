/*
 * Shows or hides the four power supply settings as a group when the auto-create choice changes.
 * The four options always receive the same visibility, taken from
 * StructureHelper.ShouldCreatePowerSupply, so they cannot drift apart.
 */
using System.Collections.Generic;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class PowerSupplyPageVisibility : TriggeredAction
	{
		public PowerSupplyPageVisibility(ServiceWrapper serviceWrapper) :
			base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "AutoCreate";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			UserSelectionConfiguratorOptionalString concurrencyOption = StructureHelper.GetConcurrencyFactorOption(model);
			UserSelectionConfiguratorOptionalString inputVoltageOption = StructureHelper.GetPowerSupplyInputVoltage(model);
			UserSelectionConfiguratorOptionalString productLineOption = StructureHelper.GetProductLineOption(model);
			UserSelectionConfiguratorOptionalBool redundancyOption = StructureHelper.GetPowerSupplyRedundancyOption(model);

			// Each branch sets all four flags explicitly, so an earlier true is reset to false
			// when power supply creation is switched off.
			if (StructureHelper.ShouldCreatePowerSupply(model))
			{
				concurrencyOption.Visible = true;
				inputVoltageOption.Visible = true;
				productLineOption.Visible = true;
				redundancyOption.Visible = true;
			}
			else
			{
				concurrencyOption.Visible = false;
				inputVoltageOption.Visible = false;
				productLineOption.Visible = false;
				redundancyOption.Visible = false;
			}
		}
	}
}
