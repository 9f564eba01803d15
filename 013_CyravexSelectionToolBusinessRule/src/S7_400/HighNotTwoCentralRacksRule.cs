/*
 * Warns on a highly available device with too few central racks: either none at all, or a single
 * one that is not in the "RackUr2h" article group. Each call adds at most one violation for the
 * device, and When limits evaluation to "S7_400" devices.
 */
using System.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
	public class HighNotTwoCentralRacksRule : BaseDeviceRuleS7400
	{
		public HighNotTwoCentralRacksRule()
		{
			RuleType = "Warning";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device device = GetDevice(deviceGraph);
			bool cpuH = false;
			// A missing, non-string or unparsable property leaves cpuH false, so the rule does
			// nothing.
			bool.TryParse (((KeyValueContainer<string, object>)device).Properties.GetKeyValue ("HighlyAvailable.Cpu.S7_400H") as string, out cpuH);
			if (!cpuH)
				return;

			List<Rack> racks = DeviceHelper.GetRacks (deviceGraph, device, false).Where(ra => ra.RackType == "Central").ToList();
			
			if (racks.Count < 1) 
			{
				ConstraintViolations.Add (new RuleConstraintViolation () 
					{
						Object = device,
						Rule = this
					});

				return;
			}

			// Example: one central rack outside "RackUr2h" gives 0 < 1 and 1 < 2, so a warning is
			// added. With two central racks the second test fails and nothing is added.
			if (racks.Count (rack => ProductService.IsMemberOfArticleGroup (rack.Mlfb, "RackUr2h")) < 1 && racks.Count < 2) 
			{
				ConstraintViolations.Add (new RuleConstraintViolation () 
						{
							Object = device,
							Rule = this
						});
			}
		}

		public override bool When ()
		{
			return base.When () && IterateDevices (d => "S7_400" == d.DeviceTypeId);
		}
	}
}
