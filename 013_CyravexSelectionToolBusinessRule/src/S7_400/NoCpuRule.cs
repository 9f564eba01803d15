/*
 * Warning rule that flags an S7_400 device which has at least one rack but no plugged module in
 * the "Cpu" article group.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class NoCpuRule : BaseDeviceRuleS7400
    {
        public NoCpuRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // A device without racks is not warned about, so an empty configuration stays silent.
            if (!DeviceHelper.GetRacks(deviceGraph, device).Any())
                return;

            var cpuCount = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList().Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"));

            if (cpuCount >= 1)
                return;

            // As a warning, the device and graph remain in the facts.
            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
