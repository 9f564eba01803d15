/*
 * Flags an S7-300 device whose "Failsafe" property is "Standard" while fail-safe modules other
 * than CPUs are plugged into its racks. OnDeviceSelected bails out at each missing precondition.
 * On a match it records an error violation and retracts the device and its graph.
 */
using System.Linq;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    public class FailsafeModulesNoFailsafeDeviceRule : BaseDeviceRuleS7300
    {
        public FailsafeModulesNoFailsafeDeviceRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
                return;

            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
            
            if (!modules.Any())
                return;

            var deviceFailsafe = device.Properties.GetKeyValue("Failsafe") as string;

            // Any value other than exactly "Standard", including a missing or non-string property,
            // skips the check.
            if (deviceFailsafe != "Standard")
                return;

            var failsafeArticles = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Failsafe", deviceGraph, ProductService);
            // Fail-safe CPUs are excluded, so a standard device whose only fail-safe article is a
            // CPU raises nothing.
            var filteredArticles = failsafeArticles.Where(m => !ProductService.IsMemberOfArticleGroup(m.Mlfb, "Cpu"));

            if (!filteredArticles.Any())
                return;

            ConstraintViolations.Add(new RuleConstraintViolation(device, this));

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => ("S7_300" == d.DeviceTypeId));
        }
    }
}
