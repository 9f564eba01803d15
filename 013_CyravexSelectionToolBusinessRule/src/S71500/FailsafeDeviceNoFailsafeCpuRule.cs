/*
 * Reports an error for an S7_1500 device whose "Failsafe" property is anything but "Standard"
 * while its first plugged CPU is not in the "Failsafe" article group. The device's name and type
 * id are attached to the violation. After reporting, the device is retracted from the fact store.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    // ReSharper disable once UnusedMember.Global
    public class FailsafeDeviceNoFailsafeCpuRule : BaseDeviceRuleS71500
    {
        public FailsafeDeviceNoFailsafeCpuRule()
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

            // The "as string" cast gives null for a missing or non-string property. Such a device
            // is not treated as "Standard" and goes on to the CPU check.
            if (device.GetProperty("Failsafe") as string == "Standard")
            {
                return;
            }
            var cpus = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService).ToList();
            if (!cpus.Any())
            {
                return;
            }

            // Only the first CPU returned is checked; any further CPUs are ignored.
            var cpu = cpus.First();
            if (ProductService.IsMemberOfArticleGroup(cpu.Mlfb, "Failsafe"))
            {
                return;
            }
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { device.Name, device.DeviceTypeId }
            });
            // Retracting the device after the violation takes it out of the facts that other rules
            // match against.
            FactLocator.Retract(device);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_1500" == d.DeviceTypeId);
        }
    }
}
