/*
 * Warns when a highly available device's central racks lack power supplies. With one central rack,
 * the check applies only if that rack is in the "RackUr2h" group, and then the rack needs two
 * "PowerSupply" modules. With two central racks, each rack needs at least one. Zero or more than
 * two central racks are skipped.
 */
using System.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
	public class HighNotTwoPowerSuppliesRule : BaseDeviceRuleS7400
	{
		public HighNotTwoPowerSuppliesRule()
		{
			RuleType = "Warning";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			Device device = GetDevice(deviceGraph);

			bool highlyAvailable;
			var highlyAvailableValue = ((KeyValueContainer<string, object>)device).Properties.GetKeyValue ("HighlyAvailable.Cpu.S7_400H") as string;
			// A null or unparsable value makes TryParse yield false, so the device is skipped.
			bool.TryParse (highlyAvailableValue, out highlyAvailable);
			if (!highlyAvailable)
				return;

			List<Rack> racks = DeviceHelper.GetRacks (deviceGraph, device, false).Where(ra => ra.RackType == "Central").ToList();

			if (racks.Count < 1 || racks.Count > 2)
				return;

			if (racks.Count == 1) 
			{
				Rack rack = racks.FirstOrDefault ();
				if (!(rack != null && ProductService.IsMemberOfArticleGroup (rack.Mlfb, "RackUr2h")))
					return;

				if (RackHelper.GetPluggedModules (deviceGraph, rack).Where (mod => ProductService.IsMemberOfArticleGroup (mod.Mlfb, "PowerSupply")).ToList ().Count < 2) 
				{
					ConstraintViolations.Add (new RuleConstraintViolation () 
					{
							Object = device,
							Rule = this
					});
				}
			}
			else
			{
				// Example: racks holding 1 and 0 supply modules make Any true, so one warning is
				// added for the device as a whole.
				if (!racks.Any (rack => RackHelper.GetPluggedModules (deviceGraph, rack).Count (mod => ProductService.IsMemberOfArticleGroup (mod.Mlfb, "PowerSupply")) < 1))
					return;
				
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
