/*
 * Error rule that counts modules plugged in the S7_400 device's racks that belong to the "Cpu"
 * article group. With more than four, it records a violation without involved objects and retracts
 * the device and graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class MoreThanFourCpuRule : BaseDeviceRuleS7400
    {
        public MoreThanFourCpuRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var cpuCount = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList().Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"));

            // Up to four CPUs pass; the zero case is handled by NoCpuRule.
            if (cpuCount <= 4)
                return;

            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
