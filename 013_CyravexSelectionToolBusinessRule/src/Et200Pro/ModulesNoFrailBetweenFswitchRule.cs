using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    /// Within each disconnection group, once a module outside Module400V and Fswitch appears at a
    /// lower slot position, no Module400V or Fswitch module may come after it.
    /// </summary>
    public class ModulesNoFrailBetweenFswitchRule : BaseDeviceRuleEt200Pro
    {
        public ModulesNoFrailBetweenFswitchRule() { RuleType = "Error"; }

        /// <summary>
        /// Einfache Spannungs Module und FSwitches, duerfen nach einem nicht 400V Module/oder PowerModul nicht vor einem FSwitch gesteckt werden.
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            var disconnectionGroups = CalculationServiceEt200Pro.GetDisconnectionGroups(device, deviceGraph, ProductService);
            // Each group is checked on its own, so the flag is reset for every group.
            foreach (var disconnectionGroup in disconnectionGroups)
            {
                //order the modules by slot position
                var orderedModules = SortDisconnectingGroupBySlot(deviceGraph, disconnectionGroup);

                var hasFoundNonFrequencyConverter = false;
                foreach (var module in orderedModules)
                {
                    // A module in either group counts as allowed. Only a module in neither group
                    // sets the flag.
                    if (!ProductService.IsMemberOfArticleGroup(module.Mlfb, "Module400V") && !ProductService.IsMemberOfArticleGroup(module.Mlfb, "Fswitch"))
                    {//we found a non 400v or not Fswitch
                        hasFoundNonFrequencyConverter = true;
                    }
                    else if(hasFoundNonFrequencyConverter)
                    {//we already found a non 400v module and this is a 400v module or Fswitch, this is a violation
                        ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Orders the modules of a group by slot position. Throws if a module has no slot.
        /// </summary>
        private IEnumerable<Module> SortDisconnectingGroupBySlot(ISolutionGraph solutionGraph, DisconnectingGroupModule disconnectingGroup)
        {
            var dictModuleSlot = new Dictionary<Slot, Module>();
            foreach (var module in disconnectingGroup.Modules)
            {
                var slot = ArticleHelper.GetSlot(solutionGraph, module);
                if (null == slot)
                    throw new RuleException(this, "a plugged module has no slot.");
                // The dictionary Add throws if two modules share one slot.
                dictModuleSlot.Add(slot, module);
            }
            // OrderBy keeps ties stable, but slot positions are expected to be unique within the
            // rack.
            return dictModuleSlot.OrderBy(item => item.Key.SlotPositionInRack).Select(item => item.Value);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
