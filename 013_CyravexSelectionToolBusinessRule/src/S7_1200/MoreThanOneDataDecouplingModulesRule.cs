using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200
{
    /// <summary>
    /// This rule ensures, that there are not more asi dcm modules than asi cm modules plugged in to the racks of a device.
    /// </summary>
    public class MoreThanOneDataDecouplingModulesRule : BaseDeviceRuleS71200
    {
        public MoreThanOneDataDecouplingModulesRule()
        {
            RuleType = RuleTypes.Error;
        }

        /// <summary>
        /// Counts modules with in AsiCm article group.
        /// </summary>
        private int CountAsiCmModules(System.Collections.Generic.IEnumerable<Article> modules)
        {
            return modules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, ArticleProperties.Values.ArticleGroup.AsiModule));
        }

        /// <summary>
        /// Counts modules with in AsiDcm article group.
        /// </summary>
        private int CountAsiDcmModules(System.Collections.Generic.IEnumerable<Article> modules)
        {
            return modules.Count(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, ArticleProperties.Values.ArticleGroup.DataDecouplingModule));
        }

        /// <summary>
        /// When device selected, do the actual check.
        /// </summary>
        /// <param name="deviceGraph">The device graph.</param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Select the device
            var device = GetDevice(deviceGraph);

            // Device has to exist
            if (null == device) return;

            var articles = deviceGraph.GetArticles(device);

            // Try to get plugged modules
            if (null == articles) return;

            // Materializes the articles once so the emptiness check and the module filter do not
            // enumerate the source twice.
            var enumerable = articles as System.Collections.Generic.IList<Article> ?? articles.ToList();
            if (!enumerable.Any()) return;

            // Only Module instances are counted, so accessories in the same group never affect the
            // balance.
            var modules = enumerable.Where(item => item is Module).ToList();

            if (!modules.Any()) return;

            // Count modules with ASI-CM and ASI-DCM article groups
            var asiCmCount = CountAsiCmModules(modules);
            var asiDcmCount = CountAsiDcmModules(modules);

            // Equal counts pass, so each ASI-DCM needs at least one ASI-CM. With two CM and two
            // DCM there is no violation; one CM and two DCM is a violation.
            if (asiDcmCount <= asiCmCount) return;

            // Set the constraint violation
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this
            });

            // Retract device from model
            FactLocator.Retract(device);
            // Both the device and its graph are retracted so no later rule evaluates a
            // configuration already marked as an error.
            FactLocator.Retract(deviceGraph);
        }

        /// <summary>
        /// This rule checks, that there are not more asi dcm modules than asi cm modules plugged in to the racks of a device.
        /// </summary>
        public override bool When()
        {
            if (!base.When()) return false;

            // Fires only while at least one device of type S7_1200 is present.
            return IterateDevices(d => d.DeviceTypeId == "S7_1200");
        }
    }
}
