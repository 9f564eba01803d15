/*
 * Error rule for S7_300 extension racks that carry modules with an onboard Kbus. It first collects
 * every module plugged in a rack whose RackType is Extension and whose Kbus article property is
 * true. For each collected module, it finds that module's rack through its slot and scans the
 * rack's slots for an ActivationModule. The first activation module it finds decides the result.
 * If that module also has Kbus, the rack is accepted. If not, a violation naming the rack and the
 * module is added, and the device and its graph are retracted. A rack without any activation
 * module raises nothing.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using System.Linq;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    [Serializable]
    public class KbusModuleInExtensionRackRule : BaseDeviceRuleS7300
    {
        #region Constructor

        public KbusModuleInExtensionRackRule()
        {
            RuleType = "Error";
        }

        #endregion

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var modules = new List<Module>();
            var device = GetDevice(deviceGraph);

            // Racks are selected by the exact RackType string Extension, so central racks are
            // never examined here.
            var extensionRacks = DeviceHelper.GetRacks(deviceGraph, device, false).Where(ra => ra.RackType == "Extension");
            if (!extensionRacks.Any())
                return;

            //get modules on extension racks
            foreach (var rack in extensionRacks)
            {
                foreach (var module in RackHelper.GetPluggedModules(deviceGraph, rack))
                {
                    //if one module has kbus on board
                    if (ProductService.GetArticlePropertyValue(module.Mlfb, "Kbus").AsBool())
                        modules.Add(module);
                }
            }

            if (!modules.Any())
                return;

            foreach (var currentModule in modules)
            {
                // The rack is looked up again from the module's slot, so each Kbus module is
                // checked on its own. Two Kbus modules in one rack can each add a violation.
                var currentRack = SlotHelper.GetRack(deviceGraph, ArticleHelper.GetSlot(deviceGraph, currentModule));

                //check in the rack of the module for an activation module
                foreach (var slot in RackHelper.GetSlots(deviceGraph, currentRack))
                {
                    // Empty slots and modules that are not activation modules are skipped. Only
                    // the first activation module in slot order counts, because both outcomes
                    // below break out of the loop.
                    var actModule = SlotHelper.GetModule(deviceGraph, slot);
                    if (actModule == null || !ProductService.IsMemberOfArticleGroup(actModule.Mlfb, "ActivationModule"))
                        continue;

                    //is onboard kbus on activation module
                    if (ProductService.GetArticlePropertyValue(actModule.Mlfb, "Kbus").AsBool())
                        break;

                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { currentRack.Name, currentModule.Mlfb }
                    });

                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                    // This ends the slot scan for the current module only; the outer loop
                    // continues with the next Kbus module.
                    break;
                }
            }
        }


        public override bool When()
        {
            if (!base.When())
                return false;

            //does the rule apply to this device type?
            return IterateDevices(d => "S7_300" == d.DeviceTypeId); 
        }
        #endregion
    }
}
