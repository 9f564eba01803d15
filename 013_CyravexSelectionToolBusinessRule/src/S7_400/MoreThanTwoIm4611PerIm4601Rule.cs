/*
 * Reports an error when a device's racks hold more than two "Im4611" modules for each "Im4601"
 * module, counted over all racks together. The violation is recorded first, and then the device
 * and its graph are retracted through FactLocator.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
	public class MoreThanTwoIm4611PerIm4601Rule : BaseDeviceRuleS7400
	{
		public MoreThanTwoIm4611PerIm4601Rule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device device = GetDevice(deviceGraph);
			List<Module> pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();
			int countIm4611 = pluggedModules.Count (module => ProductService.IsMemberOfArticleGroup (module.Mlfb, "Im4611"));
			int countIm4601 = pluggedModules.Count (module => ProductService.IsMemberOfArticleGroup (module.Mlfb, "Im4601"));

			// With no "Im4601" module the limit is skipped, so any "Im4611" count passes. Example:
			// one "Im4601" module allows two "Im4611" modules, and a third one fails.
			if (countIm4601 == 0)
				return;

			if (countIm4611 > (2 * countIm4601)) 
			{
				ConstraintViolations.Add(new RuleConstraintViolation()
					{
						Object = device,
						Rule = this
					});

				FactLocator.Retract(device);
				FactLocator.Retract(deviceGraph);
			}
		}

		public override bool When ()
		{
			return base.When () && IterateDevices (d => "S7_400" == d.DeviceTypeId);
		}
	}
}
