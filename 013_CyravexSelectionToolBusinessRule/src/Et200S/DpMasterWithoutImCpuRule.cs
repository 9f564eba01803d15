/*
 * Flags an ET200_S device that has a module in the DpMasterInterface article group but no plugged
 * module matched by the Interfacemodule, Profibus and Cpu group list. The violation names the
 * first DP master module, and then the device and its graph are retracted.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
	public class DpMasterWithoutImCpuRule : BaseDeviceRuleEt200S
	{
		public DpMasterWithoutImCpuRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			var dpMasters = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Where(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "DpMasterInterface")).ToList();

			if (!dpMasters.Any())
				return;

			var articleGroupNames = new List<string> { "Interfacemodule", "Profibus", "Cpu" };
			// Modules in Interfacmodule151Fo are filtered out of the match, so a device whose only
			// match is such a module counts as having none and is flagged.
			var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, articleGroupNames, deviceGraph, ProductService, true).Where(m => !ProductService.IsMemberOfArticleGroup(m.Mlfb, "Interfacmodule151Fo")).ToList();

			if (!modules.Any())
			{
				ConstraintViolations.Add(new RuleConstraintViolation
				{
					Object = device,
					Rule = this,
					InvolvedObjects = new object[] { dpMasters.First() }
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
