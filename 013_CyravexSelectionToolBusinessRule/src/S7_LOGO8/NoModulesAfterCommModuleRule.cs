/*
 * Reports an error for a LOGO8 device when a module that is not a communication module (group
 * CommunicationModule or LogoCmr) sits at a later slot position than a communication module. For
 * each communication module, the slot positions of all other plugged modules in the device's first
 * rack are compared. At the first offending case, one violation is added for the device, the
 * device and its graph are retracted from the fact locator, and the method returns.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public class NoModulesAfterCommModuleRule : BaseDeviceRuleS7Logo8
    {
        public NoModulesAfterCommModuleRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            // A null or empty result means there is nothing to check.
            var commModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device,
                new[] { "CommunicationModule", "LogoCmr"}, deviceGraph, ProductService, false);
            if (null == commModules || !commModules.Any()) return;

            foreach (var commModule in commModules)
            {
                var moduleSlot = ArticleHelper.GetSlot(deviceGraph, commModule);
                if (null == moduleSlot)
                    throw new RuleException(this, "a plugged module has no suitable slot.");

                // Only the first rack is examined; a device without a rack produces no violation.
                var rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();
                if (null == rack) return;
                // Other communication modules are excluded, so several communication modules may
                // sit together at the end, and modules without a slot are ignored. Example: a
                // communication module at position 3 and another module at position 4 gives a
                // violation; at position 2 it does not.
                if (RackHelper.GetPluggedModules(deviceGraph, rack)
                    .Except(commModules)
                    .Select(mod => ArticleHelper.GetSlot(deviceGraph, mod))
                    .Any(slot => slot != null && slot.SlotPositionInRack > moduleSlot.SlotPositionInRack))
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                    });

                    // The return after retracting ensures at most one violation per device.
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "LOGO8" == d.DeviceTypeId);
        }
    }
}
