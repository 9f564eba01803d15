/*
 * Error rule for ET200_PRO devices whose FailsafeType property is a string other than
 * SolutionLocal. For such devices, the first plugged Interfacemodule must have its Profisafe
 * article property set to true. Otherwise a violation is added on the device and the device and
 * graph are retracted from FactLocator.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class ProfisafeWrongInterfaceModuleRule : BaseDeviceRuleEt200Pro
    {
        public ProfisafeWrongInterfaceModuleRule()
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

            // Do the lines plug local fail safety module?
            var failsafetyType = device.Properties.GetKeyValue("FailsafeType") as string;
            if (failsafetyType == null)
            {
                return;
            }
            if (failsafetyType == "SolutionLocal")
            {
                return;
            }

            // the interface module must be valid for profisafe
            var interfacModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService);
            if (interfacModules == null || !interfacModules.Any())
            {
                return;
            }
            // Only the first interface module is checked, even when several are plugged.
            var interfacModule = interfacModules.FirstOrDefault();
            if (null == interfacModule)
            {
                return;
            }
            var value = ProductService.GetArticlePropertyValue(interfacModule.Mlfb, "Profisafe");
            // A missing Profisafe property counts the same as false and raises the error.
            if (value.IsNull || !value.AsBool())
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });

                // ensure that no auto rule correct this error.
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
