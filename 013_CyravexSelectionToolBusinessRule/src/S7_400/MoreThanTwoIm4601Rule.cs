/*
 * Reports an error when more than two modules of the "Im4601" article group are plugged across a
 * device's racks, so two pass and three fail. The violation is recorded before the device and its
 * graph are retracted through FactLocator.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
	public class MoreThanTwoIm4601Rule : BaseDeviceRuleS7400
	{
		public MoreThanTwoIm4601Rule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device device = GetDevice(deviceGraph);
			List<Module> pluggedModules = DeviceHelper.GetModulesPluggedInRacks (deviceGraph, device).ToList ();

			if (pluggedModules.Count (module => ProductService.IsMemberOfArticleGroup (module.Mlfb, "Im4601")) > 2) 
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
