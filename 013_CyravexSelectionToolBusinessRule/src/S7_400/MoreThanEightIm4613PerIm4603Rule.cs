/*
 * Reports an error when a device's racks hold more than eight "Im4613" modules for each "Im4603"
 * module, counted over all racks together. The violation is recorded first, and then the device
 * and its graph are retracted through FactLocator.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
	public class MoreThanEightIm4613PerIm4603Rule : BaseDeviceRuleS7400
	{
		public MoreThanEightIm4613PerIm4603Rule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device device = GetDevice(deviceGraph);
			List<Module> pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();
			int countIm4613 = pluggedModules.Count (module => ProductService.IsMemberOfArticleGroup (module.Mlfb, "Im4613"));
			int countIm4603 = pluggedModules.Count (module => ProductService.IsMemberOfArticleGroup (module.Mlfb, "Im4603"));

			// With no "Im4603" module the limit is skipped, so any "Im4613" count passes. Example:
			// two "Im4603" modules allow up to 16 "Im4613" modules.
			if (countIm4603 == 0)
				return;

			if (countIm4613 > (8 * countIm4603)) 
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
