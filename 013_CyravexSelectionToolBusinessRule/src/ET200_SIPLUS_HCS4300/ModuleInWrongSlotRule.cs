/*
 * Reports an error when a SIPLUS_HCS4300 device has a module plugged in a slot that is wrong for
 * it. OnDeviceSelected checks each plugged module in two ways: against
 * ProductService.AllowToSelectSlot, and against the fixed position scheme in
 * HasModuleRightSlotPosition. A violation needs both checks to fail. The first violating module is
 * reported, the device and its graph are retracted, and the remaining modules are not checked.
 */
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300
{
    public class ModuleInWrongSlotRule : PureBaseDeviceRule
    {
        public ModuleInWrongSlotRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// PseudoArticle belongs at position 0, Interfacemodule at 1, and other modules at 2 or
        /// above. InputOutputHcs modules never pass this check, so for them only AllowToSelectSlot
        /// decides. The group checks run in order, so a module in several groups is judged by the
        /// first group that matches.
        /// </summary>
        private bool HasModuleRightSlotPosition(IArticle module, Slot slot)
        {
            var articleGroupNames = ProductService.GetArticleGroupNames(module.Mlfb).ToList();
            
            if (articleGroupNames.Contains("PseudoArticle"))
            {
                if (0 == slot.SlotPositionInRack)
                {
                    return true;
                }
            }
            else if (articleGroupNames.Contains("Interfacemodule"))
            {
                if (1 == slot.SlotPositionInRack)
                {
                    return true;
                }
            }
            else if (articleGroupNames.Contains("InputOutputHcs"))
            {
                return false;
            }
            else
            {
                if (2 <= slot.SlotPositionInRack)
                {
                    return true;
                }
            }

            return false;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            var modules = deviceGraph.GetModulesPluggedInRacks(device).ToList();

            if (!modules.Any())
            {
                return;
            }
            
            foreach (var module in modules)
            {
                var slot = deviceGraph.GetSlot(module);

                var articleNotFits = !ProductService.AllowToSelectSlot(
                    slot, module.Mlfb, false, device.DeviceTypeId, deviceGraph);
                
                var isNotInRightPosition = !HasModuleRightSlotPosition(module, slot);
                
                // A module that AllowToSelectSlot accepts is never reported, even when it is
                // outside the fixed scheme. For example, an Interfacemodule at position 3 is
                // reported only if AllowToSelectSlot also rejects that slot.
                if (articleNotFits && isNotInRightPosition)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[]
                        {
                            module,
                            slot.SlotPositionInRack
                        }
                    });
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    // The early return stops the check after the first violation, so at most one
                    // module is reported per device.
                    return;
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS4300" == d.DeviceTypeId);
        }
    }
}
