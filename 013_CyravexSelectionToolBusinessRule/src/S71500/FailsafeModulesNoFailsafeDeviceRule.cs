/*
 * Reports an error for an S7_1500 device marked "Standard" that has plugged failsafe modules other
 * than CPUs. The device and then its graph are retracted from the fact store afterwards. When()
 * gates the rule to S7_1500 devices once the base check passes.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    // ReSharper disable once UnusedMember.Global
    public class FailsafeModulesNoFailsafeDeviceRule : BaseDeviceRuleS71500
    {
        public FailsafeModulesNoFailsafeDeviceRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Only a device whose "Failsafe" value is exactly the string "Standard" is checked;
            // any other value, or none, ends the check here.
            if (device.Properties.GetKeyValue("Failsafe") as string != "Standard")
            {
                return;
            }

            var fsModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Failsafe", deviceGraph, ProductService).ToList();
            if (!fsModules.Any())
            {
                return;
            }
            // Failsafe modules that are also CPUs are excluded, so a device whose only failsafe
            // module is its CPU passes. One non-CPU failsafe module is enough to raise the error.
            if (!fsModules.Where(mod => !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")).Any())
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_1500" == d.DeviceTypeId);
        }
    }
}
