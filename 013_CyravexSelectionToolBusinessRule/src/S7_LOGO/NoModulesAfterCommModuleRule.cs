/*
 * Gives an error when a LOGO device has any non-communication module in a higher rack slot
 * position than a module in the "CommunicationModule" or "LogoCmr" article group. Each
 * communication module's slot position is compared with the slots of every other module in the
 * device's first rack. A communication module without a slot throws a RuleException. The first
 * such finding adds one violation, retracts the device and its graph, and stops the loop.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO
{
    public class NoModulesAfterCommModuleRule : BaseDeviceRuleS7Logo
    {
		public NoModulesAfterCommModuleRule()
		{
			RuleType = "Error";
		}

		protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
		{
			var device = GetDevice(deviceGraph);
			if (null == device) return;
			var commModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, new List<string> { "CommunicationModule", "LogoCmr" }, deviceGraph, ProductService, false);

			if (commModules == null || !commModules.Any()) return;
			foreach (var cModule in commModules)
			{
                var moduleSlot = deviceGraph.GetSlot(cModule);
				if (null == moduleSlot)
				{
                    // A plugged communication module with no slot is treated as an inconsistent
                    // graph and raised as an exception rather than a violation.
                    throw new RuleException(this, "a plugged module has no suitable slot.");
                }
				var rackOfDevice = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();
				if (null == rackOfDevice) return;
				var allModules = RackHelper.GetPluggedModules(deviceGraph, rackOfDevice);
				// Other communication modules are excluded, so several communication modules
				// placed one after another at the end of the rack do not trigger the rule.
				var otherModules = allModules.Except(commModules);
				// GetSlot may yield null for a module, and such modules are skipped by the null
				// check in the following condition.
				var slots = otherModules.Select(mod => deviceGraph.GetSlot(mod));

                //NOTIFY through constraint violation if there are modules after the communication module
				if (slots.Any(slot => slot != null && slot.SlotPositionInRack > moduleSlot.SlotPositionInRack))
				{
					ConstraintViolations.Add(new RuleConstraintViolation
					{
                        Object = device,
                        Rule = this
					});
					FactLocator.Retract(device);
					FactLocator.Retract(deviceGraph);
                    // The break limits the result to one violation per device, however many
                    // communication modules have modules after them.
                    break;
				}
			}
		}

		public override bool When()
		{
			if (!base.When()) { return false; }

            return IterateDevices(d => "LOGO" == d.DeviceTypeId);
        }
	}
}
