/*
 * Error rule for ET200_PRO devices. For each plugged PowermoduleElectronic, it finds the one slot
 * association whose target is that module and then checks the predecessor slot. If that slot holds
 * a module of group Interfacemodule, a violation is added on the device and both the device and
 * the graph are retracted from FactLocator. A module with zero slots or more than one slot raises
 * a RuleException.
 */
using System;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class PowerModuleElectronicAfterImRule : BaseDeviceRuleEt200Pro
    {
        public PowerModuleElectronicAfterImRule()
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
            if (!powermoduleElecs.Any())
            {
                return;
            }
            foreach (var powermoduleElec in powermoduleElecs)
            {
                var powermoduleElec1 = powermoduleElec;
                // Slots are matched by comparing the target Id with the module's Id.
                var pmSlots = deviceGraph.GetIdentifiableAssociations<Slot>().Where(slot => slot.Target.Id == powermoduleElec1.Id).ToList();
                // Equivalent to requiring exactly one slot; both zero and several slots throw.
                if (!pmSlots.Any() || pmSlots.Count() != 1)
                {
                    throw new RuleException(this, "no or to many slots for given powermodule.");
                }
                var pmSlot = pmSlots.FirstOrDefault();
                // The slot to the left of the power module.
                var predecessorSlot = SlotHelper.GetPredecessorSlot(deviceGraph, pmSlot, true);
                // A power module with no predecessor slot, or with an empty one, is skipped.
                if (null == predecessorSlot)
                {
                    continue;
                }
                var predecessorModule = SlotHelper.GetModule(deviceGraph, predecessorSlot);
                if (null == predecessorModule)
                {
                    continue;
                }
                if (!ProductService.IsMemberOfArticleGroup(predecessorModule.Mlfb, "Interfacemodule"))
                {
                    continue;
                }
                // The loop does not stop here, so each power module placed directly after an
                // interface module adds its own violation.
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
