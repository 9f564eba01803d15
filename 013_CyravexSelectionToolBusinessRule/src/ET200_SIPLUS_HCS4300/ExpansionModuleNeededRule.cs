/*
 * Issues a warning when a SIPLUS_HCS4300 device has more power output modules than its expansion
 * modules support. When() selects matching devices and OnDeviceSelected records each device graph.
 * Then() counts the device's articles by article group and adds a violation whose involved object
 * is the number of expansion modules required, either 1 or 2.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300
{
    public class ExpansionModuleNeededRule : PureBaseDeviceRule
    {
        /// <summary>
        /// Up to this many power output modules need one expansion module, and more than this need
        /// two.
        /// </summary>
        private const int CountForOneExpension = 16;

        public ExpansionModuleNeededRule()
        {
            RuleType = RuleTypes.Warning;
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
                var currentModules = deviceGraph.GetArticles<Article>(device).ToList();
                var countPowerOutputModule = currentModules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "PowerOutputModule"));

                // A device with 8 or fewer power output modules needs no expansion module and is
                // skipped.
                if (countPowerOutputModule <= 8)
                {
                    continue;
                }

                var countExpansionModule = currentModules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "ExpansionModule"));

                // For example, 12 power output modules with 0 expansions gives a violation
                // carrying 1, and 20 with 1 expansion gives one carrying 2. With 20 and 2
                // expansions, no violation is added.
                var countOfModulesForOneExpansion = countPowerOutputModule <= CountForOneExpension && countExpansionModule < 1;
                var countOfModulesForTwoExpansions = countPowerOutputModule > CountForOneExpension && countExpansionModule < 2;

                if (countOfModulesForOneExpansion || countOfModulesForTwoExpansions)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Parent = device,
                        Object = device, 
                        InvolvedObjects = new object[] {countOfModulesForOneExpansion ? 1 : 2},
                        Rule = this
                    });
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
