/*
 * Reports an info when an ET200_S device mixes terminal module technologies. The accessories in
 * the device's modules are read once and then filtered three times, by the fast connect, screw
 * contact and spring contact terminal groups. Each filter result is reduced to whether any match
 * exists.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Collections.Generic;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class TerminalDifferentTechnologiesRule : BaseDeviceRuleEt200S, IAcknowledgebalRule
    {
        public TerminalDifferentTechnologiesRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
                return;

            var accessoriesInModules = deviceGraph.GetAccessoriesInModules(device);
            var universalTerminals = SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(device, new List<string>()
            {
                "TerminalModuleFastConnect"
            }, deviceGraph, ProductService, accessoriesInModules).Any();

            var screwTerminals = SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(device, new List<string>()
            {
                "TerminalModuleScrewContacts"
            }, deviceGraph, ProductService, accessoriesInModules).Any();

            var springTerminals = SolutionProductHelper.GetAccessoriesInDeviceByArticleGroups(device, new List<string>()
            {
                "TerminalModuleSpringContacts"
            }, deviceGraph, ProductService, accessoriesInModules).Any();

            // The condition is true when at least two of the three kinds are present. For example,
            // screw and spring terminals without fast connect ones give a violation, while spring
            // terminals alone give none.
            if ((universalTerminals && screwTerminals) || (universalTerminals && springTerminals) || (screwTerminals && springTerminals))
            {
                // This violation leaves the device and its graph in place and does not retract
                // them.
                ConstraintViolations.Add(new RuleConstraintViolation(device, this));
            }
        }

        /// <summary>
        /// Rule condition
        /// </summary>
        /// <returns>true, if rule condition is fulfilled</returns>
        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
