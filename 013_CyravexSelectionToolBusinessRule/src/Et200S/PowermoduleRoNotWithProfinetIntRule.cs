/*
 * Reports an error for an ET200_S device that holds a module in PowermoduleElectronicRo but no
 * interface module matched by the Interfacemodule and Profinet group list. The first such module
 * is named in the violation, and the device and graph are retracted.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
	public class PowermoduleRoNotWithProfinetIntRule : BaseDeviceRuleEt200S
	{
		public PowermoduleRoNotWithProfinetIntRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device) return;

			var modulesRo = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PowermoduleElectronicRo", deviceGraph, ProductService).ToList();

			if (!modulesRo.Any()) return;

			var articleGroupNames = new List<string>
			{
				"Interfacemodule", "Profinet"
			};
			var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, articleGroupNames, deviceGraph, ProductService, true).ToList();

			// One matching Profinet interface module in the device's racks clears every
			// PowermoduleElectronicRo module at once.
			if (!modules.Any())
			{
				ConstraintViolations.Add(new RuleConstraintViolation
				{
					Object = device,
					Rule = this,
					InvolvedObjects = new object[] { modulesRo.First() }
				});

				FactLocator.Retract(device);
				FactLocator.Retract(deviceGraph);
			}
		}

		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
		}
	}
}
