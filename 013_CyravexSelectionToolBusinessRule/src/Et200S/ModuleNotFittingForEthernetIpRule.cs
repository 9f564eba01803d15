/*
 * Reports an error when an ET200_S device carries an interface module matched by the
 * Interfacemodule and EthernetIp group list and at least one other plugged module is not in
 * AvailableForEthernetIp. Interface modules are excluded from the second search so the interface
 * module is never the offender. Only the first offending module is named, then the device and
 * graph are retracted.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
	public class ModuleNotFittingForEthernetIpRule : BaseDeviceRuleEt200S
	{
		public ModuleNotFittingForEthernetIpRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device) 
				return;

			var articleGroupNames = new List<string> { "Interfacemodule", "EthernetIp" };
			var modulesEthernetIp = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, articleGroupNames, deviceGraph, ProductService, true);

			if (!modulesEthernetIp.Any())
				return;

			// An empty result here means every non-interface module fits, and the rule ends
			// without a violation.
			var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Where(mod => !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule") && !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "AvailableForEthernetIp")).ToList();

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
