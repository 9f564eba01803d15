/*
 * Error rule for ET200_PRO devices that flags two PowermoduleElectronic modules placed next to
 * each other. Devices with fewer than two such modules are skipped. For each power module, it
 * finds the one slot associated with it and checks whether the successor slot holds another
 * PowermoduleElectronic. If so, it adds a violation and retracts the device and graph from
 * FactLocator. A module with zero slots or more than one slot raises a RuleException.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class TwoPowerModuleElectronicNextRule : BaseDeviceRuleEt200Pro
    {
        public TwoPowerModuleElectronicNextRule()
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
            var powermoduleElecs = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "PowermoduleElectronic", deviceGraph, ProductService).ToList();
            // A single power module can never have a power-module neighbour, so the slot lookups
            // are skipped.
            if (powermoduleElecs.Count() < 2)
            {
                return;
            }
            foreach (var powermoduleElec in powermoduleElecs)
            {
                var powermoduleElec1 = powermoduleElec;
                var pmSlots = deviceGraph.GetIdentifiableAssociations<Slot>().Where(slot => slot.Target.Id == powermoduleElec1.Id).ToList();
                if (!pmSlots.Any() || pmSlots.Count() != 1)
                {
                    throw new RuleException(this, "no or to many slots for given powermodule.");
                }
                var pmSlot = pmSlots.FirstOrDefault();
                // Only the successor is checked, so each adjacent pair is found once, from its
                // left module.
                var succeedingSlot = SlotHelper.GetSuccessorSlot(deviceGraph, pmSlot);
                if (null == succeedingSlot)
                {
                    continue;
                }
                var succeedingModule = SlotHelper.GetModule(deviceGraph, succeedingSlot);
                if (null == succeedingModule)
                {
                    continue;
                }
                if (!ProductService.IsMemberOfArticleGroup(succeedingModule.Mlfb, "PowermoduleElectronic"))
                {
                    continue;
                }
                // The loop continues after a match. For example, power modules at three
                // consecutive slots give two violations: the first with the second, and the second
                // with the third.
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                // ensure than no auto rule correct this error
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
