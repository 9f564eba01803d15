/*
 * Keeps the slot count of an IoLink device's first rack in line with its plugged modules. When
 * runs only after NotExistsRackAutoRule is done. OnDeviceSelected works out how many slots to add
 * or remove and queues a five-element constraint. Then applies those counts to the global solution
 * graph, replaces each device subgraph and marks the rule done. With no module plugged, the rack
 * is cut to one slot, or given one slot if it has none. With at most one module, it is sized to
 * that module's additional port count plus one.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.IoLink.Auto
{
    public class ChangeSlotCountByFirstModuleAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// Used both as the slot count for an empty rack and as the fallback when the first module
        /// has no port property.
        /// </summary>
        private const int DefaultSlotCount = 1;

        public ChangeSlotCountByFirstModuleAutoRule() {
            RuleType = "Auto";
        }

        private static void AddSlots(Rack currentRack, ISolutionGraph solutionGraph, int slotsToAdd)
        {
            // The new titles run from maxPosition + i + 1, where maxPosition is the highest
            // existing position plus one, or 0 when there are no slots. For example, positions 0
            // and 1 give maxPosition 2 and titles 3, 4, and so on, while an empty rack gets 1, 2,
            // and so on.
            var existingSlotPositions = RackHelper.GetSlots(solutionGraph, currentRack).Select(slot => slot.SlotPositionInRack).ToList();
            var maxPosition = 0;
            if (existingSlotPositions.Any())
            {
                maxPosition = existingSlotPositions.Max() + 1;
            }
            for (var i = 0; i < slotsToAdd; i++)
            {
                var slotPositionInRack = maxPosition + i + 1;
                // The {0:d} format writes the integer as plain decimal digits, so a title reads
                // like 3.
                var newSlotTitle = string.Format("{0:d}", slotPositionInRack);
                var newSlot = SolutionFactory.CreateSlot(newSlotTitle);
                RackHelper.AddSlot(solutionGraph, currentRack, newSlot);
            }
        }

        private int GetFirstModuleSlotCount(ISolutionGraph solutionGraph, Rack rack)
        {
            // Modules are ordered by the position of their first incoming slot. First throws if a
            // plugged module has no incoming slot.
            var module = RackHelper.GetPluggedModules(solutionGraph, rack)
                                   .OrderBy(mod => ModuleHelper.GetSlotsIncomming(solutionGraph, mod).First().SlotPositionInRack)
                                   .FirstOrDefault();
            if (null == module)
            {
                return DefaultSlotCount;
            }

            var valueWithUnit = ProductService.GetArticlePropertyValue(module.Mlfb, "IoLinkAdditionalPortCount");
            if (!valueWithUnit.IsNull)
            {
                // The slot count is the additional port count plus one, so a property value of 3
                // gives 4 slots.
                return valueWithUnit.AsInt() + 1;
            }

            return DefaultSlotCount;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // Only the first rack is adjusted. A device with no rack produces no result.
            var rack = deviceGraph.GetRacks(device).FirstOrDefault();
            if (null == rack)
            {
                return;
            }

            var hasPluggedModule = RackHelper.GetPluggedModules(deviceGraph, rack).Any();
            var slotCount = RackHelper.GetSlots(deviceGraph, rack).Count();
            var slotsToRemove = 0;
            var slotsToAdd = 0;
            if (!hasPluggedModule)
            {
                if (0 == slotCount)
                {
                    // restore defaults only if no slots are available .. to ensure that user doesn't intend to plug a module
                    slotsToAdd = DefaultSlotCount;
                }
                else if (slotCount > 1)
                {
                    // With no module plugged, every slot beyond the first is removed, so 4 slots
                    // become 1. Exactly one slot is left as it is.
                    slotsToRemove = slotCount - 1;
                }
            }
            else
            {
                var modulePluggedCount = RackHelper.GetPluggedModules(deviceGraph, rack).Count();
                if (modulePluggedCount <= 1)
                {
                    // <= 1 since number of plugged modules is not up to date until ChangeSlotCountByFirstModuleAutoRule has been executed
                    var firstModuleSlotCount = GetFirstModuleSlotCount(deviceGraph, rack);
                    // Suppose the module reports 3 additional ports, which means 4 slots. A rack
                    // with 2 slots then gets slotsToAdd 2, and a rack with 6 slots gets
                    // slotsToRemove 2. With two or more modules, nothing changes.
                    if (slotCount > firstModuleSlotCount)
                    {
                        slotsToRemove = slotCount - firstModuleSlotCount;
                    }
                    else if (slotCount < firstModuleSlotCount)
                    {
                        slotsToAdd = firstModuleSlotCount - slotCount;
                    }
                }
            }

            // Only devices that need a change queue a result, so Then iterates just those.
            if (slotsToAdd != 0 || slotsToRemove != 0)
            {
                // Then unpacks this array by index, in the order graph, device, rack, add count,
                // remove count.
                WhenResults.Add(new RuleConstraint(new object[] {deviceGraph, device, rack, slotsToAdd, slotsToRemove}, this));
            }
        }

        private static void RemoveSlots(Rack rack, ISolutionGraph deviceGraph, int slotsToRemove)
        {
            // The highest positions are taken first, so the slots that remain are those with the
            // lowest positions.
            var slotsToDelete = RackHelper.GetSlots(deviceGraph, rack).OrderByDescending(slot => slot.SlotPositionInRack).Take(slotsToRemove);
            RackHelper.RemoveSlots(deviceGraph, rack, slotsToDelete);
        }

        public override void Then()
        {
            base.Then();
            // Slots are added and removed on the global solution graph, while the replacement uses
            // each queued device graph.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            foreach (var result in GetWhenResultObjects<object[]>())
            {
                // Guards the five-element layout that OnDeviceSelected builds.
                if (5 != result.Length)
                {
                    throw new RuleException(this, "Invalid argument count");
                }

                var graph = result[0] as ISolutionGraph;
                var device = result[1] as Device;
                var rack = result[2] as Rack;

                // Convert.ToInt32 turns the boxed counts in the object array back into ints.
                var slotCountToAdd = Convert.ToInt32(result[3]);
                var slotCountToRemove = Convert.ToInt32(result[4]);
                if (slotCountToAdd > 0)
                {
                    AddSlots(rack, solutionGraph, slotCountToAdd);
                }

                if (slotCountToRemove > 0)
                {
                    RemoveSlots(rack, solutionGraph, slotCountToRemove);
                }

                RuleHelper.ReplaceDeviceSubGraph(graph, device, this, solutionGraph, FactLocator);
            }

            // The rule is marked done even when no results were queued, which
            // AllAutoRulesCompletedRule requires before it can fire.
            MarkAsDone<ChangeSlotCountByFirstModuleAutoRule>();
        }

        public override bool When() {
            // IsDone is checked first, so this rule cannot fire before the rack rule has
            // completed.
            return IsDone<NotExistsRackAutoRule>() && base.When() && IterateDevices(d => ("IoLink" == d.DeviceTypeId));
        }
    }
}
