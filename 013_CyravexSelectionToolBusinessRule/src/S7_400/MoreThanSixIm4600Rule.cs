/*
 * Reports an error when more than six modules of the "Im4600" article group are plugged across a
 * device's racks, so six pass and seven fail. The violation is recorded before the device and its
 * graph are retracted through FactLocator.
 */
using System.Linq;
using System.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
	public class MoreThanSixIm4600Rule : BaseDeviceRuleS7400
	{
		public MoreThanSixIm4600Rule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device device = GetDevice(deviceGraph);
			List<Module> pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();

			if (pluggedModules.Count (module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Im4600")) > 6) 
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
			// The && short-circuits, so IterateDevices runs only when base.When() returns true.
			return base.When () && IterateDevices (d => "S7_400" == d.DeviceTypeId);
		}
	}
}
