/*
 * Rejects an S7_1500 configuration whose count of communication processors exceeds the limit
 * stored on its CPU. Modules in either the CommunicationProcessor or the CMforMaxCount group count
 * toward the total. The first module in the Cpu group supplies MaxCommunicationProcessorCount. On
 * a violation, the device and its graph are retracted as facts.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    /// <summary>
    /// S7 rule E-S-021
    /// </summary>
    public class MaxCommunicationProcessorCountRule : BaseDeviceRuleS71500
    {
        public MaxCommunicationProcessorCountRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            // Materialized once because the list is enumerated twice, for the CPU search and for
            // the count.
            List<Module> moduleList = deviceGraph.GetModulesPluggedInRacks(device).ToList();
            Module cpu = moduleList.FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Cpu"));
            if (null == cpu)
            {
                return;
            };

            // A module in both groups is counted once, since Count tests each module a single
            // time.
            int currentCpCount =
                moduleList.Count(
                    module =>
                    ProductService.IsMemberOfArticleGroup(module.Mlfb, "CommunicationProcessor") ||
                    ProductService.IsMemberOfArticleGroup(module.Mlfb, "CMforMaxCount"));
            // Without any processors there is nothing to limit.
            if (currentCpCount == 0)
            {
                return;
            }

            // A missing limit is replaced by -1, so the next check can skip CPUs that lack the
            // property.
            Units.ValueWithUnit maxCpCountCpu =
                ProductService.GetArticlePropertyValue(cpu.Mlfb, "MaxCommunicationProcessorCount")
                .ReplaceNullValue(-1);
            if (maxCpCountCpu.NumberValueIsEqual(-1))
            {
                return;
            }

            int maxCpCountCpuInt = maxCpCountCpu.AsInt();
            // Example: a limit of 4 with 5 counted modules raises an error, while 4 counted
            // modules pass.
            if (currentCpCount > maxCpCountCpuInt)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { maxCpCountCpuInt }
                });

                // After the error, the device and its graph are withdrawn as facts through
                // FactLocator.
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
