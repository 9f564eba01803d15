/*
 * Renumbers the slot names of the main rack of each selected ET200_SP device, depending on whether
 * a CPU module is plugged. OnDeviceSelected stores the device graph. Then resolves the device,
 * looks for modules of the Cpu article group and orders the main rack's slots by position. If the
 * first slot's name is not already the expected start, it renames the slots: with a CPU the first
 * slot becomes 1 and the later named slots 2, 3 and so on; without a CPU the named slots are
 * numbered from 0.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    public class ImWithCpuChangeSlotNamesAutoRule : BaseDeviceAutoRule
    {
        private const string ImSlotNameCpu = "1";
        private const string ImSlotName = "0";


        public ImWithCpuChangeSlotNamesAutoRule()
        {
            RuleType = "Auto";
        }

        public override bool When()
        {
            if (!base.When()) 
                return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();

            ISolutionGraph solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();

            if (solutionGraph == null)
                throw new NullReferenceException("solutionGraph");

            foreach (ISolutionGraph deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                Device device = GetDevice(deviceGraph);

                bool isCpu = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService).Any();

                // This rack is used only to skip devices that have no rack at all. The slots are
                // read from the first rack returned by the overload that takes false.
                Rack rack = deviceGraph.GetRacks(device).ToList().FirstOrDefault();

                if (null == rack)
                    continue;

                Rack mainRack = deviceGraph.GetRacks(device, false).FirstOrDefault();

                var slots =
                    deviceGraph.GetSlots(mainRack)
                        .OrderBy(s => s.SlotPositionInRack)
                        .ToList();

                // Only the first slot's name is compared, so later slots are renumbered only when
                // the first one is off. Indexing slots[0] assumes the main rack has at least one
                // slot.
                if (isCpu && slots[0].Name != ImSlotNameCpu)
                {
                    RenameSlotsForCpu(slots);
                }
                else if (!isCpu && slots[0].Name != ImSlotName)
                {
                    RenameSlotsWithoutCpu(slots);
                }
            }

            FactLocator.Insert(new RulePassedFact<ImWithCpuChangeSlotNamesAutoRule>(), this);
        }

        /// <summary>
        /// Only slots with a name are counted. For example, named slots at positions 0, 1 and 3
        /// with an empty slot at 2 become 0, 1 and 2.
        /// </summary>
        private static void RenameSlotsWithoutCpu(System.Collections.Generic.IEnumerable<Slot> slots)
        {
            int index = 0;

            foreach (Slot slot in slots)
            {
                if (String.IsNullOrEmpty(slot.Name))
                    continue;

                slot.Name = String.Format("{0}", Convert.ToInt32(index));
                index++;
            }
        }

        /// <summary>
        /// The first slot is set to 1 without checking its name. The loop then skips every slot at
        /// position 0 or below, so three named slots at positions 0, 1 and 2 become 1, 2 and 3.
        /// </summary>
        private static void RenameSlotsForCpu(System.Collections.Generic.IList<Slot> slots)
        {
            slots[0].Name = ImSlotNameCpu;

            int slotIndex = 2;
            foreach (Slot slot in slots.Where(s => s.SlotPositionInRack > 0))
            {
                if (String.IsNullOrEmpty(slot.Name))
                    continue;

                slot.Name = String.Format("{0}", Convert.ToInt32(slotIndex));
                slotIndex++;
            }
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint { Object = deviceGraph, Rule = this });
        }
    }


}
