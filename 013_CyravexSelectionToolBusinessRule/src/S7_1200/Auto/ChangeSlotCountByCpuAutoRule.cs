/*
 * Keeps the number of slots to the right of an S7_1200 CPU equal to the CPU article's
 * MaxModuleCount. OnDeviceSelected walks racks and slots until it finds the first module whose
 * article groups include Cpu. It counts the slots at higher positions and, on a mismatch, queues
 * {deviceGraph, device, maxModuleCount, cpuSlot, rack}. Then reads each array back, removes
 * surplus slots or creates missing ones in the global solution graph, and replaces the device
 * subgraph. The passed fact is inserted even when nothing changed.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Units;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200.Auto
{
    public class ChangeSlotCountByCpuAutoRule : BaseDeviceAutoRule
    {
        public ChangeSlotCountByCpuAutoRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Counts the rack's slots positioned after the given slot, whatever their order in the
        /// graph. E.g. a CPU at position 1 with slots 2 to 9 gives 8.
        /// </summary>
        private int CountRightSlots(Slot currentSlot, Rack rack, ISolutionGraph deviceGraph)
        {
            return deviceGraph.GetSlots(rack).Count(slot => slot.SlotPositionInRack > currentSlot.SlotPositionInRack);
        }

        /// <summary>
        /// Creates up to newSlotCount slots at consecutive positions from startSlotPosition, using
        /// the slot types defined for this rack article and device type. It stops at the first
        /// position that has no slot type, so fewer slots may be created.
        /// </summary>
        private void CreateNewSlots(Rack currentRack, ISolutionGraph solutionGraph, Device currentDevice, int startSlotPosition,
            int newSlotCount)
        {
            var slotTypes = ProductService.GetSlotTypes(currentRack.Mlfb, currentDevice.DeviceTypeId).ToList();

            for (var i = 0; i < newSlotCount; i++)
            {
                var newSlotPosition = startSlotPosition + i;

                var slotType =
                    slotTypes.FirstOrDefault(item => item.SlotPositionInRack == newSlotPosition);

                if (null == slotType)
                {
                    break;
                }
                
                var newSlot = SolutionFactory.CreateSlot(slotType);

                RackHelper.AddSlot(solutionGraph, currentRack, newSlot);
            }
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // Only the first CPU module found is evaluated: the return below ends the search
            // across all racks.
            foreach (var rack in deviceGraph.GetRacks(device))
            {
                foreach (var slot in deviceGraph.GetSlots(rack))
                {
                    var module = deviceGraph.GetModule(slot);

                    if (null == module)
                    {
                        continue;
                    }

                    var articleGroups = ProductService.GetArticleGroupNames(module.Mlfb).ToList();

                    if (articleGroups.Any() == false)
                    {
                        // A module with no article groups aborts the rule with a RuleException.
                        throw new RuleException(this, "article groups are null or empty");
                    }

                    if (articleGroups.Contains("Cpu") == false)
                    {
                        continue;
                    }

                    var maxModuleCountValue = ProductService.GetArticlePropertyValue(module.Mlfb, "MaxModuleCount");

                    if (maxModuleCountValue.IsNull)
                    {
                        // A CPU article without MaxModuleCount also aborts the rule.
                        throw new RuleException(this, "max module count is null or empty");
                    }

                    if (articleGroups.Any(item => item == "Cpu"))
                    {
                        var rightSlotsCount = CountRightSlots(slot, rack, deviceGraph);

                        // E.g. a CPU at position 1 with MaxModuleCount 8 and slots up to position
                        // 5 has 4 right slots; 4 differs from 8, so a constraint is queued.
                        if (rightSlotsCount != maxModuleCountValue.AsInt())
                        {
                            WhenResults.Add(new RuleConstraint(new object[] {deviceGraph, device, maxModuleCountValue, slot, rack}, this));
                        }

                        // Also returns when the counts match, so modules after the first CPU are
                        // never inspected.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Removes every slot of the rack at or after startSlotPosition, through the graph that is
        /// passed in.
        /// </summary>
        private void RemoveRightSlots(Rack currentRack, ISolutionGraph solutionGraph, int startSlotPosition)
        {
            var slotsToDelete =
                solutionGraph.GetSlots(currentRack)
                    .OrderBy(slot => slot.SlotPositionInRack)
                    .ToList()
                    .Where(slot => slot.SlotPositionInRack >= startSlotPosition)
                    .ToList();

            RackHelper.RemoveSlots(solutionGraph, currentRack, slotsToDelete);
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            if (null == solutionGraph)
            {
                throw new System.NullReferenceException("solutionGraph");
            }
            
            var ruleConstraints = GetWhenResultObjects<object[]>();
            foreach (var item in ruleConstraints)
            {
                // Only the five-element arrays queued by OnDeviceSelected are processed.
                if (5 != item.Length)
                {
                    continue;
                }

                var deviceGraph = item[0] as ISolutionGraph;
                var device = item[1] as Device;
                // This is a direct cast, so item[2] must be the queued ValueWithUnit. Its integer
                // value is the target number of right-hand slots.
                var value = (ValueWithUnit)item[2];
                var rightSlotsCount = value.AsInt();
                var cpuSlot = item[3] as Slot;
                var rack = item[4] as Rack;

                if (null == deviceGraph || null == device || null == cpuSlot || null == rack)
                {
                    continue;
                }

                // Slots are read from the device graph, while removal and creation below go
                // through the global solution graph.
                var slotsToDelete =
                    deviceGraph.GetSlots(rack)
                        .Where(slot => slot.SlotPositionInRack > cpuSlot.SlotPositionInRack).ToList();

                var slotsCount = slotsToDelete.Count;

                var slotsWhichHasModules =
                    slotsToDelete.Where(slot => SlotHelper.GetArticles(deviceGraph, slot).Any()).ToList();

                // lastPosition is the rightmost right-hand slot holding an article, or the CPU
                // position when none holds one.
                int lastPosition = cpuSlot.SlotPositionInRack;

                if (slotsWhichHasModules.Count > 0)
                {
                    lastPosition = slotsWhichHasModules.Max(slot => slot.SlotPositionInRack);
                }

                // Skips the rack if an occupied slot lies beyond the target range, so shrinking
                // never drops a module, or if the count already matches. E.g. a CPU at 1 with
                // target 8 and an article at position 10: 10 > 9, so nothing changes.
                if (lastPosition > cpuSlot.SlotPositionInRack + rightSlotsCount || slotsCount == rightSlotsCount)
                {
                    continue;
                }
                
                if (slotsCount > rightSlotsCount)
                {
                    // E.g. a CPU at 1 with target 4 and 8 right slots: slots from position 6
                    // onward are removed, leaving 2 to 5.
                    var nextSlotPosition = cpuSlot.SlotPositionInRack + rightSlotsCount + 1;

                    RemoveRightSlots(rack, solutionGraph, nextSlotPosition);
                }
                else
                {
                    // E.g. a CPU at 1 with target 8 and 5 right slots: 3 new slots are requested
                    // at positions 7, 8 and 9.
                    var nextSlotPosition = cpuSlot.SlotPositionInRack + slotsCount + 1;
                    var countNewSlots = rightSlotsCount - slotsCount;

                    CreateNewSlots(rack, solutionGraph, device, nextSlotPosition, countNewSlots);
                }

                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<ChangeSlotCountByCpuAutoRule>(), this);
        }

        public override bool When()
        {
            if (base.When() == false)
            {
                return false;
            }
            
            return IterateDevices(d => "S7_1200" == d.DeviceTypeId);
        }
    }
}
