/*
 * Reports an error when an ET200_S device carries an interface module matched by the
 * Interfacemodule and DeviceNet group list and at least one other plugged module is not in
 * AvailableForDeviceNet. Interface modules are left out of the second search so the interface
 * module does not flag itself. Only the first offending module is named before the device and
 * graph are retracted.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
	public class ModuleNotFittingForDeviceNetRule : BaseDeviceRuleEt200S
	{
		public ModuleNotFittingForDeviceNetRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device) 
				return;

			var articleGroupNames = new List<string> { "Interfacemodule", "DeviceNet" };
			var modulesDeviceNet = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, articleGroupNames, deviceGraph, ProductService, true);

			if (!modulesDeviceNet.Any())
				return;

			// An empty result here means every non-interface module fits, and nothing is reported.
			var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Where(mod => !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule") && !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "AvailableForDeviceNet")).ToList();

			if (!modules.Any())
				return;

			ConstraintViolations.Add(new RuleConstraintViolation(device, this)
			{
				InvolvedObjects = new object[] { modules.First() }
			});

			FactLocator.Retract(device);
			FactLocator.Retract(deviceGraph);
		}

		public override bool When()
		{
			if (!base.When()) return false;
			return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
		}
	}
}
