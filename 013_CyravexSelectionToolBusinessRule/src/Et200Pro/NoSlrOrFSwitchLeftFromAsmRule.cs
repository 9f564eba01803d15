/*
 * Warning rule for ET200_PRO devices that have a DisconnectionModule plugged. It takes the first
 * such module and its slot, then looks at the slots of the device's first rack whose position is
 * lower than that slot's. If none of those slots holds a module of group Fswitch or
 * RepairSwitchSaftyLocal, a violation is added on the device. There is no violation when there is
 * no disconnection module, no rack, or no slot to the left of it. A disconnection module without a
 * slot raises a RuleException.
 */
using System;
using System.Linq;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class NoSlrOrFSwitchLeftFromAsmRule : BaseDeviceRuleEt200Pro
    {
        public NoSlrOrFSwitchLeftFromAsmRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            // get disconnection module
            var disconnectionModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "DisconnectionModule", deviceGraph, ProductService);
            if (disconnectionModules == null || !disconnectionModules.Any())
            {
                return;
            }
            // Only the first disconnection module is checked, even when several are plugged.
            var disconnectionModule = disconnectionModules.FirstOrDefault();
            // get slot for disconnection module of any rail
            var disconnectionModuleSlot = ArticleHelper.GetSlot(deviceGraph, disconnectionModule);
            if (null == disconnectionModuleSlot)
            {
                throw new RuleException(this, "a plugged module has no suitable slot.");
            }
            
            // get a rack
            var devRack = DeviceHelper.GetRacks(deviceGraph, device, false).FirstOrDefault();
            if (null == devRack)
            {
                return;
            }
            // get slots left from dm
            var slots = RackHelper.GetSlots(deviceGraph, devRack).Where(slot => slot.SlotPositionInRack < disconnectionModuleSlot.SlotPositionInRack);
            // A disconnection module at the lowest slot position leaves nothing to check, so no
            // violation is raised.
            if (!slots.Any())
            {
                return;
            }
            var found = false;
            // check slots for fswitch or slr
            foreach (var slot in slots)
            {
                // Empty slots are skipped. For example, with the disconnection module at position
                // 3, an Fswitch at position 2 satisfies the rule no matter what position 1 holds.
                var module = SlotHelper.GetModule(deviceGraph, slot);
                if (null == module)
                {
                    continue;
                }
                // does slot contain fswitch or slr?
                if (ProductService.IsMemberOfArticleGroup(module.Mlfb, "Fswitch") ||
                    (ProductService.IsMemberOfArticleGroup(module.Mlfb, "RepairSwitchSaftyLocal")))
                {
                    found = true;
                    break;
                }
            }

            if (!found)
            {
                this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
