/*
 * Raises an error when an ET200_SP device whose "Failsafe" property is "Standard" still has
 * failsafe modules other than the CPU plugged in its racks. The exception check
 * HasFirstFailsafeMotorstarterBuMs1OrBuMs5Accessory comes from the motor starter base class, and
 * when it holds no violation is raised.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

// Namespaces

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class FailsafeModulesNoFailsafeDeviceRule : BaseMotorStarterRuleEt200Sp
    {
        // Constructor
        public FailsafeModulesNoFailsafeDeviceRule()
        {
            RuleType = "Error";
        }

        // Public methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
                return;

            // Only devices whose property equals "Standard" exactly go on; any other value ends
            // the check here.
            if (((KeyValueContainer<string, object>) device).Properties.GetKeyValue("Failsafe") as string != "Standard")
                return;

            var failsafeModules = device.GetPluggedModulesInRacksByArticleGroup("Failsafe", deviceGraph, ProductService).ToList();
            if (!failsafeModules.Any())
                return;

            // only failsafe modules other than the CPU count
            if (!failsafeModules.Where(mod => !ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")).Any())
                return;

            // This check runs last and suppresses the error even when failsafe modules are
            // present. Its criteria are defined in the base class.
            if (HasFirstFailsafeMotorstarterBuMs1OrBuMs5Accessory(deviceGraph, device))
                return;
                           

            ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }


        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
