/*
 * Flags an ET200PRO device whose Failsafe property is "Standard" but that has failsafe-group
 * modules plugged in its racks which are not also in the Standard article group. When picks
 * ET200_PRO devices, and OnDeviceSelected records one error violation for each offending device
 * and retracts both the device and its graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class FailsafeModulesNoFailsafeDeviceRule : BaseDeviceRuleEt200Pro
    {
        public FailsafeModulesNoFailsafeDeviceRule()
        {
            RuleType = "Error";
        }

        // target device should be instantiated
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Anything other than the exact string "Standard", including a missing or non-string
            // value, ends the check here with no violation.
            if (!(device.Properties.GetKeyValue("Failsafe") as string == "Standard")) return;

            var pluggedModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Failsafe",
               deviceGraph, ProductService);
            // A failsafe module counts against the device only if it is outside the Standard
            // group, so failsafe modules that are also Standard are tolerated.
            if (!pluggedModules.Where(module => !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Standard")).Any())
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        //check all ET200PRO instances
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
