/*
 * Error rule for ET200_PRO devices. For each plugged RepairSwitch module that carries a BridgePlug
 * accessory, it finds the first 400V load group containing that module. If the group also holds a
 * DisconnectionModule at a lower slot position than the repair switch, a violation is added on the
 * device and the device and graph are retracted from FactLocator.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Specific;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class RsmAfterAsmRule : BaseDeviceRuleEt200Pro
    {
        public RsmAfterAsmRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // get repairswitch modules
            var repairSwitchModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "RepairSwitch", deviceGraph, ProductService).ToList();
            if (!repairSwitchModules.Any())
            {
                // nothing to do
                return;
            }

            foreach (var rsm in repairSwitchModules)
            {
                // there is an isolation module which bridges the sections
                if (!ModuleHelper.GetAccessories(deviceGraph, rsm).Any(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "BridgePlug")))
                {
                    continue;
                }

                // does this rsm generated a load group with a asm module?
                var loadGroup = CalculationServiceEt200Pro.GetLoadGroups400V(device, deviceGraph, ProductService).FirstOrDefault(g => g.Modules.Contains(rsm));
                // A repair switch that is not in any 400V load group is skipped.
                if (null == loadGroup)
                {
                    continue;
                }

                // get plugged disconnection modules from device

                if (!loadGroup.Modules.Any(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "DisconnectionModule") && ArticleHelper.GetSlot(deviceGraph, module).SlotPositionInRack < ArticleHelper.GetSlot(deviceGraph, rsm).SlotPositionInRack))
                {
                    continue;
                }

                // Reaching this point means, for example, a disconnection module at position 2 and
                // the repair switch at position 5 in the same load group. Each such repair switch
                // adds its own violation.
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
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
