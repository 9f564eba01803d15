using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
    /// <summary>
    /// This rule checks for more than one selected cpu.
    /// </summary>
    public class MoreThanOneCpuSelectedRule : BaseDeviceRuleS71200
    {
        public MoreThanOneCpuSelectedRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Select the device
            var device = GetDevice(deviceGraph);

            // Get the count of cpus
            var cpuCount = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, ArticleProperties.Values.ArticleGroup.CPU));

            // Check count
            if (cpuCount > 1)
            {
                // Set the constraint violation
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this
                });

                // Retract device from model
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "S7_1200");
        }
    }
}
