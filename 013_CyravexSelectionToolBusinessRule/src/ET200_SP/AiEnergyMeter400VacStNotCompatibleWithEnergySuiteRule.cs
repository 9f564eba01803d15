/*
 * Adds one informational constraint violation for each module with one fixed article number found
 * on an ET200_SP device, naming the device and that module. When runs the base check first and
 * then returns the result of IterateDevices, with the filter set to that device type.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class AiEnergyMeter400VacStNotCompatibleWithEnergySuiteRule : BaseDeviceRuleEt200Sp
    {
        public AiEnergyMeter400VacStNotCompatibleWithEnergySuiteRule()
        {
            this.RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var deviceModules = DeviceHelper.GetModules(deviceGraph, device);
            // Each matching module gets its own violation, so a device holding two such modules
            // yields two entries, and a device without one adds nothing.
            foreach (var module in deviceModules.Where(p => p.Mlfb == "6ES7134-6PA01-0BD0")) // AI E Energy Meter 400VAC
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] {module}
                });
            }

        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => d.DeviceTypeId == "ET200_SP");
        }
    }
}
