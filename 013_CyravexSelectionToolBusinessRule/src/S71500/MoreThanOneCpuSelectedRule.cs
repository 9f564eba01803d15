/*
 * Rejects an S7_1500 device on which more than one module of the Cpu article group is plugged into
 * its racks; on a violation the device and its graph are retracted as facts.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    /// <summary>
    /// rule E-S-010
    /// </summary>
    public class MoreThanOneCpuSelectedRule : BaseDeviceRuleS71500
    {
        public MoreThanOneCpuSelectedRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            int cpuCount = deviceGraph.GetModulesPluggedInRacks(device)
                    .Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"));

            // Two CPUs fail, while zero or one pass here; a device with no CPU at all is reported
            // as a warning by NoCpuRule.
            if (cpuCount > 1)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                                             {
                                                 Object = device,
                                                 Rule = this
                                             }
                    );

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
            return (IterateDevices(d => "S7_1500" == d.DeviceTypeId));
        }
    }
}
