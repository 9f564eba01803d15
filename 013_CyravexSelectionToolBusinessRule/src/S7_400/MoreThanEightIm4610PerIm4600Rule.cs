/*
 * Reports an error when a device's racks hold more than eight "Im4610" modules for each "Im4600"
 * module, counted over all racks together. The violation is recorded first, and then the device
 * and its graph are retracted through FactLocator.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
	public class MoreThanEightIm4610PerIm4600Rule : BaseDeviceRuleS7400
	{
		public MoreThanEightIm4610PerIm4600Rule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device device = GetDevice(deviceGraph);
			List<Module> pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();
			int countIm4610 = pluggedModules.Count (module => ProductService.IsMemberOfArticleGroup (module.Mlfb, "Im4610"));
			int countIm4600 = pluggedModules.Count (module => ProductService.IsMemberOfArticleGroup (module.Mlfb, "Im4600"));

			// With no "Im4600" module the limit is skipped, so any "Im4610" count passes. Example:
			// two "Im4600" modules allow up to 16 "Im4610" modules.
			if (countIm4600 == 0)
				return;
				
			if (countIm4610 > (8 * countIm4600)) 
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
