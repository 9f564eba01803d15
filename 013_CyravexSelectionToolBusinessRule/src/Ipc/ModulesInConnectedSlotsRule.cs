/*
 * Reports an error when two mirrored slots of a rack on a PanelIpc477DPro or
 * IndustrialFlatPanelWide device both hold modules that are not emergency stop switches. The
 * number of mirrored pairs per rack comes from the rack article's
 * ControlElementsDependenceSlotIndex property. OnDeviceSelected stores every device graph, and
 * Then walks each rack's pairs. GetSlotAndModule supplies a slot only when it exists and holds a
 * module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class ModulesInConnectedSlotsRule : PureBaseDeviceRule
    {
        public ModulesInConnectedSlotsRule()
        {
            RuleType = Cyravex.Business.Rules.RuleTypes.Error;
        }

        /// <summary>
        /// Reads the pair count from the product data of the rack's Mlfb.
        /// </summary>
        private int GetConnectedSlotIndex(Cyravex.Business.Model.IArticle rack)
        {
            return ProductService.GetArticlePropertyValue(rack.Mlfb, "ControlElementsDependenceSlotIndex").AsInt();
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            var deviceGraphs = GetWhenResultObjects<ISolutionGraph>();

            foreach (var deviceGraph in deviceGraphs)
            {
                var device = GetDevice(deviceGraph);

                foreach (var rack in DeviceHelper.GetRacks(deviceGraph, device))
                {
                    var slots = deviceGraph.GetSlots(rack).ToList();
                    if (!slots.Any()) continue;
                    var slotIndex = GetConnectedSlotIndex(rack);
                    // A count of 0 skips the rack, and a negative count would also run no loop
                    // iterations.
                    if (slotIndex == 0) continue;


                    for (int i = 0; i < slotIndex; i++)
                    {
                        var firstSlotAndModule = GetSlotAndModule(slots, i, deviceGraph);
                        if (firstSlotAndModule == null)
                        {
                            continue;
                        }

                        // Pairs slot i with its mirror from the end: with 10 slots and a count of
                        // 2, the pairs are (0, 9) and (1, 8).
                        var secondSlotIndex = (slots.Count - 1) - i;
                        var secondSlotAndModule = GetSlotAndModule(slots, secondSlotIndex, deviceGraph);
                        if (secondSlotAndModule == null)
                        {
                            continue;
                        }

                        // A pair that contains an emergency stop switch on either side is allowed.
                        if (ProductService.IsMemberOfArticleGroup(firstSlotAndModule.Item2.Mlfb, "EmergencyStopSwitch") ||
                            ProductService.IsMemberOfArticleGroup(secondSlotAndModule.Item2.Mlfb, "EmergencyStopSwitch"))
                            continue;


                        // The violation carries both slot positions, one violation per offending
                        // pair.
                        ConstraintViolations.Add(new RuleConstraintViolation
                        {
                            Object = device,
                            Rule = this,
                            InvolvedObjects = new object[]
                            {
                                firstSlotAndModule.Item1.SlotPositionInRack,
                                secondSlotAndModule.Item1.SlotPositionInRack
                            }
                        });

                    }
                }

            }
        }

        /// <summary>
        /// Returns null for an index outside the list, a null slot or an empty slot, so callers
        /// need only one null check.
        /// </summary>
        private static Tuple<Slot, Module> GetSlotAndModule(IReadOnlyList<Slot> slots, int slotIndex, ISolutionGraph deviceGraph )
        {
            if (slotIndex < 0 || slots.Count <= slotIndex)
            {
                return null;
            }
            var slot = slots[slotIndex];

            if (slot == null) return null;

            var module = SlotHelper.GetModule(deviceGraph, slot);

            if (module == null) return null;

            return new Tuple<Slot, Module>(slot, module);
        }

        public override bool When()
        {
            if (!base.When()) return false;
            return
                IterateDevices(
                    device =>
                        DeviceTypes.Ipc.PanelIpc477DPro == device.DeviceTypeId || DeviceTypes.Ipc.IndustrialFlatPanelWide == device.DeviceTypeId);
        }
    }
}
