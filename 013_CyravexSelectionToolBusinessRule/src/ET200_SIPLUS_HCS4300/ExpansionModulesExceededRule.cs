/*
 * Warns when a SIPLUS_HCS4300 device has more ExpansionModule articles than its PowerOutputModule
 * count allows. For each recorded device graph, Then counts both article groups among the device's
 * articles and derives the allowed number of expansions. When that number is exceeded, it records
 * a violation and retracts the device and its graph from FactLocator.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300
{
    public class ExpansionModulesExceededRule : PureBaseDeviceRule
    {
        public ExpansionModulesExceededRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }

        public override void Then()
        {
            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var device = GetDevice(deviceGraph);
                var articles = DeviceHelper.GetArticles<Article>(deviceGraph, device).ToList();
                int expansionModuleQuantity = articles.Count(module =>
                    ProductService.IsMemberOfArticleGroup(module.Mlfb, "ExpansionModule"));
                int powerOutputModuleQuantity = articles.Count(module =>
                    ProductService.IsMemberOfArticleGroup(module.Mlfb, "PowerOutputModule"));

                // Up to 8 power output modules allow no expansion. Above that, each further
                // started block of 8 allows one expansion: 9 gives ceil(1.125) - 1 = 1, 16 gives
                // 1, and 17 gives 2. The result is a double because of Math.Ceiling.
                var maxExpansionModule = powerOutputModuleQuantity <= 8
                    ? 0
                    : Math.Ceiling(powerOutputModuleQuantity / 8.0) - 1;

                if (expansionModuleQuantity > maxExpansionModule)
                {
                    // InvolvedObjects holds the excess and then the limit. For example, 3
                    // expansions with 9 power output modules give an excess of 2 and a limit of 1.
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[]
                        {
                            expansionModuleQuantity - maxExpansionModule,
                            maxExpansionModule
                        }
                    });
                    // The device and its graph are retracted from FactLocator after a violation.
                    FactLocator.Retract(device);
                    FactLocator.Retract(deviceGraph);
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS4300" == d.DeviceTypeId);
        }
    }
}
