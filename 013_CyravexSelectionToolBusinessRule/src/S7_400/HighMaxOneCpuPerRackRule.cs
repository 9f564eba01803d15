/*
 * Reports an error when the CPUs of a highly available S7-400 device are placed too densely in its
 * one or two central racks. Each central rack is judged by its type. A Ur2h rack may hold up to
 * two CPUs, and when it holds exactly two, the first must sit at slot positions up to 8 and the
 * second at 9 or above. Any other rack may hold at most one CPU. The first breach adds a
 * violation, retracts the device and its graph, and ends the check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class HighMaxOneCpuPerRackRule : BaseDeviceRuleS7400
    {
        public HighMaxOneCpuPerRackRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        ///     If a device containing more than one cpu S7-400 for a cpu S7-400H, then generate a ConstraintViolation
        /// </summary>
        /// <param name="deviceGraph">Found device to test</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            bool highlyAvailable;
            bool.TryParse(device.Properties.GetKeyValue("HighlyAvailable.Cpu.S7_400H") as string, out highlyAvailable);
            if (!highlyAvailable) return;
            var racks = DeviceHelper.GetRacks(deviceGraph, device).Where(ra => ra.RackType == "Central").ToList();
            // Zero central racks, or more than two, produce no finding from this rule.
            if (racks.Count < 1 || racks.Count > 2) return;
            foreach (var rack in racks)
            {
                List<Module> modules;
                if (rack != null && ProductService.IsMemberOfArticleGroup(rack.Mlfb, "RackUr2h"))
                {
                    modules = RackHelper.GetPluggedModules(deviceGraph, rack)
                        .Where(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")).ToList();
                    // More than two CPUs is a violation; with fewer the remaining racks are still examined.
                    if (modules.Count > 2)
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);
                        return;
                    }
                    // Zero or one CPU in a Ur2h rack needs no split check, so the loop moves on to
                    // the next rack.
                    if (modules.Count != 2) continue;
                    var count = 1;
                    // Each CPU's slot positions are taken in ascending order. count records
                    // whether the CPU is the first or second in the order GetPluggedModules
                    // returns, so the result depends on that order.
                    foreach (var positions in modules.Select(cpu =>
                        ArticleHelper.GetSlots(deviceGraph, cpu)
                            .OrderBy(s => s.SlotPositionInRack)
                            .Select(s => s.SlotPositionInRack)))
                    {
                        if (count == 1)
                        {
                            // The first CPU must stay at positions up to 8: positions 1 and 2
                            // pass, while any position of 9 or more fails.
                            if (positions.Any(pos => pos > 8))
                            {
                                ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
                                FactLocator.Retract(device);
                                FactLocator.Retract(deviceGraph);
                                return;
                            }
                        }
                        if (count == 2)
                        {
                            // The second CPU must lie wholly at position 9 or above: positions 9
                            // and 10 pass, while a CPU reaching down to 8 fails.
                            if (positions.Any(pos => pos < 9))
                            {
                                ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
                                FactLocator.Retract(device);
                                FactLocator.Retract(deviceGraph);
                                return;
                            }
                        }

                        count++;
                    }
                    continue;
                }
                // A rack outside the Ur2h group fails as soon as it holds a second CPU.
                if (
                    RackHelper.GetPluggedModules(deviceGraph, rack)
                        .Count(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")) > 1)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    return;
                }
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
