/*
 * Reports an error when an RFID module plugged into a rack of a PanelIpc477DPro or
 * IndustrialFlatPanelWide device has a module in either of the next two slots on one side of it.
 * OnDeviceSelected records only device graphs whose racks hold an RFID-group article. Then walks
 * each rack's RFID modules, and the two helpers choose the checking direction and inspect the
 * neighbouring slots. Through BaseDeviceRuleIpc the rule also waits for a passed-fact of
 * AllAutoRulesCompletedRule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class ControlElementsOnRfidSlotsRule : BaseDeviceRuleIpc
    {
        public ControlElementsOnRfidSlotsRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        /// Number of neighbouring slots that must stay free next to each RFID slot.
        /// </summary>
        private const int SlotsToProof = 2;

        private bool CheckIfRfidSlotsAreEmpty(Tuple<Slot, List<Slot>> rfidSlotAndAllSlots, ISolutionGraph deviceGraph)
        {
            // Looks forward when two further slots fit before the end of the list, otherwise
            // backward: with 8 slots, position 3 checks indexes 4 and 5, while position 6 (6 + 2 =
            // 8) checks 5 and 4.
            if (rfidSlotAndAllSlots.Item1.SlotPositionInRack + SlotsToProof < rfidSlotAndAllSlots.Item2.Count)
            {
                return CheckIfSlotAreEmpty(rfidSlotAndAllSlots, deviceGraph,
                    (position, index) => position + index);
            }
            if (rfidSlotAndAllSlots.Item1.SlotPositionInRack + SlotsToProof >= rfidSlotAndAllSlots.Item2.Count)
            {
                return CheckIfSlotAreEmpty(rfidSlotAndAllSlots, deviceGraph,
                    (position, index) => position - index);
            }
            // When position plus two equals the slot count exactly, the backward direction is
            // checked.
            return true;
        }

        private static bool CheckIfSlotAreEmpty(Tuple<Slot, List<Slot>> rfidSlotAndAllSlots, ISolutionGraph deviceGraph, Func<int, int, int> slotsCounter)
        {
            for (var i = 1; i <= SlotsToProof; i++)
            {
                // SlotPositionInRack is used directly as an index into the rack's slot list, so
                // positions must match list order.
                var currentSlot = rfidSlotAndAllSlots.Item2[slotsCounter(rfidSlotAndAllSlots.Item1.SlotPositionInRack, i)];

                if (SlotHelper.HasModule(deviceGraph, currentSlot))
                {
                    return false;
                }
            }
            return true;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // Devices without RFID modules in their racks never reach Then.
            var rfidModulesPluggedIntoRacks =
                DeviceHelper.GetArticlesPluggedInRacks(deviceGraph, device)
                    .Any(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Rfid"));

            if (rfidModulesPluggedIntoRacks)
            {
                WhenResults.Add(new RuleConstraint(deviceGraph, this));
            }
        }

        public override void Then()
        {
            var deviceGraphs = GetWhenResultObjects<ISolutionGraph>();

            foreach (var deviceGraph in deviceGraphs)
            {
                var device = GetDevice(deviceGraph);
                var rackList = DeviceHelper.GetRacks(deviceGraph, device);
                foreach (var rack in rackList)
                {
                    // RFID modules are collected per rack, so each one is compared against its own
                    // rack's slots.
                    var rfidModules =
                        RackHelper.GetPluggedModules(deviceGraph, rack).ToList()
                            .Where(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Rfid"))
                            .ToList();

                    var allSlots = deviceGraph.GetSlots(rack).ToList();

                    // Each RFID module is mapped back to the slot it occupies.
                    var rfidSlots = rfidModules.Select(module => ArticleHelper.GetSlot(deviceGraph, module));

                    foreach (var rfidSlot in rfidSlots)
                    {
                        var rfidSlotAndAllSlots = new Tuple<Slot, List<Slot>>(rfidSlot, allSlots);

                        // One violation is added per offending RFID module, so a device can
                        // receive several.
                        if (!CheckIfRfidSlotsAreEmpty(rfidSlotAndAllSlots, deviceGraph))
                        {
                            ConstraintViolations.Add(new RuleConstraintViolation
                            {
                                Object = device,
                                Rule = this
                            });
                        }
                    }

                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;
            return
                IterateDevices(
                    device =>
                        DeviceTypes.Ipc.PanelIpc477DPro == device.DeviceTypeId ||
                        DeviceTypes.Ipc.IndustrialFlatPanelWide == device.DeviceTypeId);
        }
    }
}
