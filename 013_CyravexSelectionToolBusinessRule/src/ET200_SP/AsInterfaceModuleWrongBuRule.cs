/*
 * Reports an error for an ET200_SP device when a run of AS-Interface modules borders base units
 * whose "Einspeisung" property is not "Mit". OnDeviceSelected collects the plugged AS-Interface
 * modules and hands their slots to CheckAsInterfaceSlots, which looks at each slot's neighbours.
 * Each hit adds a violation and retracts both the device and its graph from the fact locator.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

// Namespaces

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class AsInterfaceModuleWrongBuRule : BaseDeviceRuleEt200Sp
    {
        // Constructor
        public AsInterfaceModuleWrongBuRule()
        {
            RuleType = "Error";
        }

        // Public methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            var asInterfaceModules = device.GetPluggedModulesInRacksByArticleGroup("AsInterface", deviceGraph, ProductService).ToList();
            if (!asInterfaceModules.Any())
                return;

            // CheckAsInterfaceSlots uses this list to tell neighbouring AS-Interface slots apart
            // from outside ones, so adjacent AS-Interface modules count as one block.
            CheckAsInterfaceSlots(deviceGraph, asInterfaceModules.Select(aIm => deviceGraph.GetSlot(aIm)).ToList(), device);
        }

        /// <summary>
        /// Checks the correct BUs on the slots of the AS-Interface module.
        /// </summary>
        private void CheckAsInterfaceSlots(ISolutionGraph deviceGraph, ICollection<Slot> asInterfaceSlots, Device device)
        {
            foreach (var slot in asInterfaceSlots)
            {
                var predecessorSlot = deviceGraph.GetPredecessorSlot(slot, true);
                // Only a slot whose predecessor is not itself AS-Interface gets this left-side
                // check, so only the first slot of a block is tested. For that slot the base unit
                // is looked up on the AS-Interface slot itself.
                if (null != predecessorSlot && !asInterfaceSlots.Contains(predecessorSlot))
                {
                    if (!deviceGraph.GetArticles(slot, art => ProductService.IsMemberOfArticleGroup(art.Mlfb, "BaseUnit") && ProductService.GetArticlePropertyValue(art.Mlfb, "Einspeisung").AsString() == "Mit").Any())
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);
                    }
                }

                var successorSlot = deviceGraph.GetSuccessorSlot(slot);
                // On the right side the neighbour must hold a module and must not be AS-Interface.
                // Its own base unit, not this slot's, needs the property value. An empty successor
                // slot is ignored.
                if (null != successorSlot && !asInterfaceSlots.Contains(successorSlot) && null != deviceGraph.GetModule(successorSlot))
                {
                    if (!deviceGraph.GetArticles(successorSlot, art =>
                        ProductService.IsMemberOfArticleGroup(art.Mlfb, "BaseUnit")
                        && ProductService.GetArticlePropertyValue(art.Mlfb, "Einspeisung").AsString() == "Mit").Any())
                    {
                        ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);
                    }
                }
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
