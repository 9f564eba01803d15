/*
 * Warns when the CPUs of a highly available S7-400 device do not occupy matching slot positions.
 * OnDeviceSelected reads the device's HighlyAvailable.Cpu.S7_400H property and keeps only the
 * device's central racks. It then takes one of two paths. With a single Ur2h rack, it compares the
 * slot names of each CPU in that rack with those of the previous CPU. With two central racks, it
 * compares the combined CPU slot names of each rack with those of the previous rack. The first
 * mismatch adds one violation and ends the check, and When limits the rule to S7_400 devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class HighCpusNotInSameSlotRule : BaseDeviceRuleS7400
    {
        public HighCpusNotInSameSlotRule()
        {
            RuleType = RuleTypes.Warning; 
        }

        /// <summary>
        ///     If a device containing the cpus for a cpu S7-400H not in the same slot and ur2h-rack count = 1, then generate a ConstraintViolation. 
        ///     If a device containing the cpus for a cpu S7-400H not the same assignments of ur2, then generate a ConstraintViolation
        /// </summary>
        /// <param name="deviceGraph">Found device to test</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            bool highlyAvailable;
            // A missing or non-string property gives null here, and TryParse rejects null, so the
            // device is then treated as not highly available.
            bool.TryParse(device.Properties.GetKeyValue("HighlyAvailable.Cpu.S7_400H") as string, out highlyAvailable);
            if (!highlyAvailable) return;
            var racks = DeviceHelper.GetRacks(deviceGraph, device).Where(ra => ra.RackType == "Central").ToList();
            // Only one or two central racks are handled; zero racks, or three and more, leave this
            // check silent.
            if (racks.Count < 1 || racks.Count > 2) return;
            if (racks.Count == 1)
            {
                var rack = racks.FirstOrDefault();
                // A single central rack is checked only when it belongs to the RackUr2h article
                // group.
                if (!(rack != null && ProductService.IsMemberOfArticleGroup(rack.Mlfb, "RackUr2h")))
                    return;
                var modules = RackHelper.GetPluggedModules(deviceGraph, rack)
                    .Where(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")).ToList();
                if (modules.Count < 2) return;
                var actualPositions = new List<string>();
                // Each CPU's slots are ordered by position and reduced to their names, and each
                // CPU must produce exactly the sequence of the one before. For example, names X,Y
                // followed by X,Y pass, while X,Y followed by X,Z fail.
                foreach (var positions in modules.Select(cpu =>
                    ArticleHelper.GetSlots(deviceGraph, cpu).OrderBy(s => s.SlotPositionInRack)
                        .Select(s => s.Name)))
                {
                    // The first CPU only sets the reference list, so comparisons start with the
                    // second CPU.
                    if (actualPositions.Any() && !actualPositions.SequenceEqual(positions))
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
                        return;
                    }
                    actualPositions = positions.ToList();
                }
            }
            else
            {
                var actualPositions = new List<string>();
                foreach (var rack in racks)
                {
                    var modules =
                        RackHelper.GetPluggedModules(deviceGraph, rack)
                            .Where(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu"))
                            .ToList();
                    // Here the ordered slot names of all CPUs in the rack are concatenated, so
                    // both racks must hold CPUs at the same named slots in the same plug order.
                    var positions = new List<string>();
                    foreach (var cpu in modules)
                    {
                        positions.AddRange(ArticleHelper.GetSlots(deviceGraph, cpu)
                            .OrderBy(s => s.SlotPositionInRack)
                            .Select(s => s.Name));
                    }
                    if (actualPositions.Any() && !actualPositions.SequenceEqual(positions))
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
                        return;
                    }
                    actualPositions = positions.ToList();
                }
            }
        }

        /// <summary>
        ///     Defines whether this rule is checked or not
        /// </summary>
        /// <returns>True if enabled, False if not</returns>
        public override bool When()
        {
            // The rule runs only if the base conditions hold and IterateDevices finds a device
            // whose type id is S7_400.
            if (!base.When())
                return false;
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
