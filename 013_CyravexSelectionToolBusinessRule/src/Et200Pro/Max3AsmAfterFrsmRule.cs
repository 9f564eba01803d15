/*
 * Flags an error when four disconnection modules sit in an unbroken run directly after a module of
 * group "RepairSwitchSaftyLocal" in an ET200_PRO device. Each plugged switch returned by
 * SolutionProductHelper is located by its slot, and then the next four positions of the device's
 * first rack are scanned in order. The first run that reaches four adds one violation, retracts
 * the device and its graph from FactLocator and ends the check.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    /// Maximal 3 ASms (Disconnection Module) dürfen nach einem FRSM (Saftyrepairswitch...) gesteckt sein
    /// </summary>
    public class Max3AsmAfterFrsmRule : BaseDeviceRuleEt200Pro
    {
        public Max3AsmAfterFrsmRule() { RuleType = "Error"; }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            var pluggedRepairSwitchModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "RepairSwitchSaftyLocal", deviceGraph, ProductService);
            if(pluggedRepairSwitchModules == null || !pluggedRepairSwitchModules.Any()) return;

            foreach (var repairSwitchModule in pluggedRepairSwitchModules)
            {
                var repairSwitchModuleSlot = ArticleHelper.GetSlot(deviceGraph, repairSwitchModule);
                // A plugged switch that has no slot stops the rule with a RuleException instead of
                // being skipped.
                if(null == repairSwitchModuleSlot)
                    throw new RuleException(this, "a plugged module has no suitable slot.");

                var rack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault(); //es dürfen nur racks an dem device gesucht werden.
                if (null == rack) return;
                // For a switch at position p, the window is positions p+1 to p+4; for example, p =
                // 3 gives positions 4, 5, 6 and 7, which is enough to detect a fourth module.
                var slots = deviceGraph.GetSlots(rack)
                    .Where(slot => slot.SlotPositionInRack > repairSwitchModuleSlot.SlotPositionInRack && slot.SlotPositionInRack <= repairSwitchModuleSlot.SlotPositionInRack + 4)
                    .OrderBy(slot => slot.SlotPositionInRack);
                var cntAsmAfterFrsm = 0;
                foreach (var slot in slots)
                {
                    var module = SlotHelper.GetModule(deviceGraph, slot);
                    // An empty slot or any other kind of module ends the count, so only modules
                    // directly following the switch are counted.
                    if (null != module && ProductService.IsMemberOfArticleGroup(module.Mlfb, "DisconnectionModule"))
                        cntAsmAfterFrsm++;
                    else
                        break;
                    if (cntAsmAfterFrsm > 3)
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);
                        return;
                    }
                }
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
