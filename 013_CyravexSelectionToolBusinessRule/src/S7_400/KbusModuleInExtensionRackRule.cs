/*
 * Reports an error when a K-bus module sits in an extension rack whose activation module does not
 * have K-bus enabled itself. OnDeviceSelected first gathers every module in the device's extension
 * racks whose Kbus article property is true. For each such module, it resolves the slot and rack,
 * then scans that rack's slots for the first module in the ActivationModule group. A K-bus
 * activation module ends the scan without a finding. Otherwise, a violation naming the rack and
 * the module's Mlfb is added.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class KbusModuleInExtensionRackRule : BaseDeviceRuleS7400
    {
        public KbusModuleInExtensionRackRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        ///     When a device has a extension rack with a module with a active K-bus, then the activation module
        ///     need a active K-bus too. Otherwise generate a ConstraintViolation 
        /// </summary>
        /// <param name="deviceGraph">Found device to test</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var modules = new List<Module>();
            var device = GetDevice(deviceGraph);
            var racks = DeviceHelper.GetRacks(deviceGraph, device).Where(ra => ra.RackType == "Extension");
            if (!racks.Any()) return;
            foreach (var rack in racks)
            {
                foreach (var module in RackHelper.GetPluggedModules(deviceGraph, rack))
                {
                    if (ProductService.GetArticlePropertyValue(module.Mlfb, "Kbus").AsBool())
                        modules.Add(module);
                }
            }
            // Without any K-bus module in an extension rack, there is nothing to check.
            if (!modules.Any()) return;
            foreach (var module in modules)
            {
                var slot = ArticleHelper.GetSlot(deviceGraph, module);
                var currentRack = SlotHelper.GetRack(deviceGraph, slot);
                // Only the first activation module in slot order decides the outcome, and a rack
                // without one yields no violation.
                foreach (var s in RackHelper.GetSlots(deviceGraph, currentRack))
                {
                    var currentModule = SlotHelper.GetModule(deviceGraph, s);
                    if (null != currentModule && ProductService.IsMemberOfArticleGroup(currentModule.Mlfb, "ActivationModule"))
                    {
                        if (ProductService.GetArticlePropertyValue(currentModule.Mlfb, "Kbus").AsBool())
                            break;
                        ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] {currentRack.Name, module.Mlfb} });
                        FactLocator.Retract(device);
                        FactLocator.Retract(deviceGraph);
                        // Only the inner scan stops here, so the remaining K-bus modules are still
                        // checked and each can add its own violation. For example, two K-bus
                        // modules in one failing rack give two entries.
                        break;
                    }
                }
            }
        }

        /// <summary>
        ///     Defines whether this rule is checked or not
        /// </summary>
        /// <returns>True if enabled, False if not</returns>
        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
