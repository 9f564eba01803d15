/*
 * Rebuilds the list of power supply product lines whenever the input voltage or the redundancy
 * choice changes. It narrows all concrete power supply records by input voltage, then by
 * redundancy support when redundancy is requested. It passes the distinct device types through a
 * helper before writing them into the product line option.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Specific.Dc24Volt;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.PlantConfigurator.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.TriggeredActions
{
	internal class PowerSupplyProductLineValues : TriggeredAction
	{
		public PowerSupplyProductLineValues(ServiceWrapper serviceWrapper)
			: base(serviceWrapper)
		{
		}

		public override IEnumerable<string> Triggers
		{
			get
			{
				yield return "InputVoltage";
				yield return "Redundancy";
			}
		}

		public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
		{
			UserSelectionConfiguratorOptionalBool redundancyOption = StructureHelper.GetPowerSupplyRedundancyOption(model);
			UserSelectionConfiguratorOptionalString inputVoltageOption = StructureHelper.GetPowerSupplyInputVoltage(model);
			UserSelectionConfiguratorOptionalString productLineOption = StructureHelper.GetProductLinesForPowerSupply(model);

			string inputVoltage = inputVoltageOption.Value;
			bool redundancyEnabled = redundancyOption.Value;

			IEnumerable<PowerSupplyData> powerSupplies = Dc24VoltUpdatePsPropertiesHelper.GetPowerSuppliesForInputVoltageType(Dc24VoltUpdatePsPropertiesHelper.GetAllConcretePowerSupplyData().ToList(), inputVoltage);

			// Redundancy only removes records; with it off, every supply for the voltage counts,
			// so turning redundancy on can shrink but never grow the device type set.
			if (redundancyEnabled)
			{
				powerSupplies = powerSupplies.Where(Dc24VoltUpdatePsPropertiesHelper.IsRedundancyEnabled);
			}

			// Distinct collapses supplies that share a device type, and ToList here makes the
			// deferred redundancy filter run once.
			List<string> availableValues = powerSupplies.Select(powerSupplyData => powerSupplyData.DeviceType).Distinct().ToList();
			SetAvailableValuesAndSelectValue(productLineOption, Dc24VoltUpdatePsPropertiesHelper.GetAllPowerSupplyDeviceTypes(availableValues));
		}
	}
}
