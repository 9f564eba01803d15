/*
 * Reports an error for each rack of an S7-400 device where expansion modules are not placed right
 * after an application module (Mlfb "6DD1607-0AA2"). If a rack has expansion modules but no
 * application module, that is a violation on its own. If both are present, IsOrderRight checks
 * their slot positions. Every violation also retracts the device and its graph. Because the loop
 * runs per rack, one device can collect several violations.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class ExpansionModuleAfterApplicationModuleRule : BaseDeviceRuleS7400
    {
        public ExpansionModuleAfterApplicationModuleRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Keeps only the entries whose value is not also a key. For application modules at
        /// positions 3 and 4 the input is {4:5, 5:6}. The entry 4:5 is dropped because 5 is a key,
        /// leaving {5:6}, so adjacent application modules share one pair of free positions after
        /// the last one.
        /// </summary>
        private static Dictionary<int, int> CutOutExclusiveSlot(Dictionary<int, int> availableSlots)
        {
            var releasedSlots = new Dictionary<int, int>();

            foreach (var slot in availableSlots)
            {
                if (!availableSlots.Keys.Contains(slot.Value))
                {
                    releasedSlots.Add(slot.Key, slot.Value);
                }
            }
            return releasedSlots;
        }

        /// <summary>
        /// Each application module at position p offers p+1 (key) and p+2 (value). An expansion
        /// module is accepted at a key, or at a value only when the position just before it is a
        /// key that also holds an expansion module. Example: with an application module at 4,
        /// expansions at 5 and 6 pass, 6 alone fails, and 7 fails.
        /// </summary>
        private static bool IsOrderRight(IEnumerable<Slot> applicationModuleSlots, IEnumerable<Slot> orderedExpensionModuleSlots)
        {
            var applicationModulePositions = applicationModuleSlots.Select(slot => slot.SlotPositionInRack).ToList();
            var expensionModulePositions = orderedExpensionModuleSlots.Select(slot => slot.SlotPositionInRack).ToList();
            // ToDictionary throws ArgumentException if two application modules report the same
            // slot position.
            var availableSlots = CutOutExclusiveSlot(applicationModulePositions.ToDictionary(position => position + 1, position => position + 2));

            foreach (var expPosition in expensionModulePositions)
            {
                if (availableSlots.ContainsValue(expPosition))
                {
                    // A module at p+2 is valid only as the second module of a pair starting at
                    // p+1.
                    if (availableSlots.ContainsKey(expPosition -1 ) && expensionModulePositions.Contains(expPosition - 1))
                    {
                        continue;
                    }
                    return false;
                }
                // A position that is neither a key nor a value lies outside every allowed window.
                if (!availableSlots.ContainsKey(expPosition))
                {                    
                    return false;
                }
            }
            return true;

        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var racks = DeviceHelper.GetRacks(deviceGraph, device, false);

            foreach (var rack in racks)
            {
                var pluggedModules = RackHelper.GetPluggedModules(deviceGraph, rack);
                var applicationModules = pluggedModules.Where(module => module.Mlfb == "6DD1607-0AA2");
                var expensionModules = pluggedModules.Where(module => Mlfbs.S7400.ExpensionModules.GetExpensionModules.Contains(module.Mlfb));

                if (expensionModules.Any() && !applicationModules.Any())
                {
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
                if (applicationModules.Any() && expensionModules.Any())
                {
                   var applicationModuleSlots = applicationModules.Select(applicationModule =>  deviceGraph.GetSlot(applicationModule));
                   var orderedSlots = expensionModules.Select(module => deviceGraph.GetSlot(module)).OrderBy(slot => slot.SlotPositionInRack);

                    var isOrderRight = IsOrderRight(applicationModuleSlots, orderedSlots);
                    if (!isOrderRight)
                    {
                        // The violation names only the first expansion module and the first
                        // application module of the rack, even when several are present.
                        ConstraintViolations.Add(new RuleConstraintViolation{Object = device, InvolvedObjects = new[] { expensionModules.FirstOrDefault(), applicationModules.FirstOrDefault()}, Rule = this});
                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph); 
                    }
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
