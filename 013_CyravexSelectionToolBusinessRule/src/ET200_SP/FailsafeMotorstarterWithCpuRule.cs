/*
 * Raises an error for an ET200_SP device whose "Failsafe" property is "Standard" and which has
 * both failsafe and CPU modules plugged in its racks. The error is suppressed when the inherited
 * HasFirstFailsafeMotorstarterBuMs1OrBuMs5Accessory check returns true. Each condition returns
 * early, so all four must line up before the violation is recorded. After recording, the device
 * and its graph are retracted from FactLocator.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.ET200_SP.Facts;
using Cyravex.Collections.Generic;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class FailsafeMotorstarterWithCpuRule : BaseMotorStarterRuleEt200Sp
    {
        public FailsafeMotorstarterWithCpuRule()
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

            // A missing or non-string property yields null through the as cast. Null does not
            // equal "Standard", so the rule returns.
            var failsafe = device.Properties.GetKeyValue("Failsafe") as string;
            if (failsafe != "Standard")
            {
                return;
            }
            
            var failsafeInRacks = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Failsafe", deviceGraph, ProductService).ToList();
            if (!failsafeInRacks.Any())
            {
                return;
            }

            // This result is only probed with Any and is not materialised, unlike the failsafe
            // list above.
            var cpuInRacks = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService);
            if (!cpuInRacks.Any())
            {
                return;
            }

            if (HasFirstFailsafeMotorstarterBuMs1OrBuMs5Accessory(deviceGraph, device))
            {
                return;
            }

            // The device and graph are retracted only on this path. Devices that pass leave both
            // facts in place.
            ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
