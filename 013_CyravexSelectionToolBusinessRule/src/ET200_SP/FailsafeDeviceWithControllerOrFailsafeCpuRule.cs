using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

// Namespaces

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    /// <summary>
    /// Error for a failsafe device that has an interface module but neither a suitable interface
    /// module nor a failsafe CPU.
    /// </summary>
    public class FailsafeDeviceWithControllerOrFailsafeCpuRule : BaseDeviceRuleEt200Sp
    {
        // Constructor
        public FailsafeDeviceWithControllerOrFailsafeCpuRule()
        {
            RuleType = "Error";
        }

        // Private methods

        private bool HasPluggedMemberOfArticleGroup(ISolutionGraph deviceGraph, Device device, string articleGroup)
        {
            return device.GetPluggedModulesInRacksByArticleGroup(articleGroup, deviceGraph, ProductService).Any();
        }

        // Public methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
                return;

            // only failsafe
            if ((device.GetProperty("Failsafe") as string) == "Standard")
                return;

            // only with interface-module
            if (!device.GetPluggedModulesInRacksByArticleGroup("Interfacemodule", deviceGraph, ProductService).ToList().Any())
                return;

            // don't check if device has standard controller
            if (HasPluggedMemberOfArticleGroup(deviceGraph, device, "ImStandard"))
                return;

            // don't check if device has highspeed controller
            if (HasPluggedMemberOfArticleGroup(deviceGraph, device, "ImHighSpeed"))
                return;

            // don't check if device has controller for device with failsafe
            if (HasPluggedMemberOfArticleGroup(deviceGraph, device, "HighFeature"))
                return;


            // only failsafe devices with normal Cpu goes to here
            if (HasPluggedMemberOfArticleGroup(deviceGraph, device, "Cpu"))
            {
                var cpu = device.GetPluggedModulesInRacksByArticleGroup("Cpu", deviceGraph, ProductService).ToList();
                if (!cpu.Any())
                    return;

                // Only the first CPU found is tested for failsafe membership.
                if (ProductService.IsMemberOfArticleGroup(cpu.First().Mlfb, "Failsafe"))
                    return;
            }

            // Wrong failsafe with interface-module and no controller or normal cpu

            ConstraintViolations.Add(new RuleConstraintViolation()
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { device.Name, device.DeviceTypeId }
            });
            // Only the device is retracted; the graph stays available to other rules.
            FactLocator.Retract(device);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
