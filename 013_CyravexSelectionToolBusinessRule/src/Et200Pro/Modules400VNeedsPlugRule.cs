/*
 * Requires every plugged module in the Module400V article group of an ET200PRO device to carry a
 * SupplyPlug or BridgePlug accessory. Modules are checked in the order the helper returns them.
 * The first one without either plug produces the device's only violation, which names that module
 * and its slot.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    ///     Checks if all 400V modules are pluged or bridged.
    /// </summary>
    public class Modules400VNeedsPlugRule : BaseDeviceRuleEt200Pro
    {
        public Modules400VNeedsPlugRule()
        {
            RuleType = "Error";
        }
        // target device should be instantiated
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            var modules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Module400V", deviceGraph, ProductService);
            
            foreach (var module in modules)
            {
                // The accessories are materialised once, so both group checks below read the same
                // list.
                var accessories =  deviceGraph.GetAccessories(module).ToList();
                if (accessories.Any(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "SupplyPlug")))
                {
                    continue;
                }
                if (accessories.Any(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "BridgePlug")))
                {
                    continue;
                }

                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { module, deviceGraph.GetSlot(module) }
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                // Stopping here keeps it to one violation per device and avoids further work on a
                // device and graph already retracted. Any later unplugged modules are not
                // reported.
                break;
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
