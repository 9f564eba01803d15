/*
 * Adds an acknowledgeable Info violation when an S7-1500 device's first rack holds a module of the
 * Powermodule group. A null device or a device without a rack is skipped.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
	public class PowerModulePluggedInRackInfoRule : BaseDeviceRuleS71500, IAcknowledgebalRule
	{
		public PowerModulePluggedInRackInfoRule()
		{
			RuleType = "Info";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);

			if (null == device)
			{
				return;
			}

			var rack = DeviceHelper.GetRacks(deviceGraph, device).FirstOrDefault();

			if (null == rack)
			{
				return;
			}

			var plugged = RackHelper.GetPluggedModules(deviceGraph, rack);

			// Only modules plugged in the first rack are examined; modules in further racks are
			// ignored.
			if (plugged.Any(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "Powermodule")))
			{
				// The involved object is the device's name string rather than the rack.
				ConstraintViolations.Add(new RuleConstraintViolation
				{
					Object = device,
					Rule = this,
					InvolvedObjects = new object[]
					{
						device.Name
					}
				});
			}
		}

		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			return
				IterateDevices(d => "S7_1500" == d.DeviceTypeId);
		}
	}
}
