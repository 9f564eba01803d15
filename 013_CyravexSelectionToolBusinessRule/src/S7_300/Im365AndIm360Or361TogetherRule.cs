/*
 * Reports an error when an IM365 sits in the same S7-300 device's racks as any IM360 or IM361. The
 * modules are collected once and each interface group is counted. A match adds a single violation
 * and retracts both the device and its graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.S7_300
{
    public class Im365AndIm360Or361TogetherRule : BaseDeviceRuleS7300
    {
        public Im365AndIm360Or361TogetherRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);


            var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();

            int countIm365 = modules
                        .Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Im365"));

            int countIm361 = modules
                        .Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Im361"));

            int countIm360 = modules
                        .Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Im360"));

            if (countIm365 > 0)
            {
                // Only counts above zero matter: one IM365 plus one IM361 is an error, while IM365
                // modules alone, or IM360/IM361 without an IM365, pass.
                if (countIm360 > 0 || countIm361 > 0)
                {

                    ConstraintViolations.Add(new Cyravex.Rule.RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this
                    });

                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => ("S7_300" == d.DeviceTypeId));
        }
    }
}
