/*
 * Reports an error when a highly available S7-400 device holds CPUs with differing Mlfb values. It
 * collects the CPUs plugged into the device's racks and compares each Mlfb with the previous one.
 * On the first difference it adds a violation, retracts the device and its graph from the fact
 * locator, and stops.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class HighCpusNotWithSameMlfbRule : BaseDeviceRuleS7400
    {
        public HighCpusNotWithSameMlfbRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        ///     If a there are two cpus with different Mlfbs, then generate a ConstraintViolation
        /// </summary>
        /// <param name="deviceGraph">Found device to test</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            bool highlyAvailable;
            bool.TryParse(device.Properties.GetKeyValue("HighlyAvailable.Cpu.S7_400H") as string, out highlyAvailable);
            if (!highlyAvailable) return;
            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)
                .Where(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")).ToList();
            // Fewer than two CPUs leave nothing to compare.
            if (modules.Count < 2) return;
            var actualMlfb = string.Empty;
            foreach (var module in modules)
            {
                // The empty start value lets the first CPU pass unchecked. Comparing only
                // neighbours is enough, because any difference in the list shows up between some
                // adjacent pair; for example, A, A, B fails at B.
                if (!string.IsNullOrEmpty(actualMlfb) &&
                    actualMlfb != module.Mlfb)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
                    // Retraction happens only after the violation has been recorded.
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
                actualMlfb = module.Mlfb;
            }
        }

        /// <summary>
        ///     Defines whether this rule is checked or not
        /// </summary>
        /// <returns>True if enabled, False if not</returns>
        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
