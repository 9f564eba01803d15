/*
 * Adds or removes DC 24 V network interfaces for the articles of power supply devices once the
 * Dc24Volt redundancy module rule is done. When chooses the matching devices, and the base class
 * passes each device graph to OnDeviceSelected. There, each article is passed to
 * Dc24VoltRuleHelper. If any call reports a change, the device subgraph is replaced. Then marks
 * the rule done, and the power supply AllAutoRulesCompletedRule waits for that mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections;
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.PowerSupplies.Auto
{
    public class CreateDc24VoltNetworkInterfaceAutoRule : BaseDeviceAutoRule
    {
        /// <summary>
        /// An article is excluded when its ArticleNotForDeviceCreation property converts to true;
        /// any other value keeps it.
        /// </summary>
        private bool AllowedForDeviceCreation(Article article)
        {
            // Do not create if ArticleNotForDeviceCreation contains "True"
            return !ProductService.GetArticlePropertyValue(article.Mlfb, ArticleProperties.Keys.ArticleNotForDeviceCreation).AsBool();
        }

        private IEnumerable<Article> GetArticlesToCheck(ISolutionGraph deviceGraph, Device device)
        {
            // The filtered modules are materialized so that the Any check below does not run the
            // property lookups a second time.
            var applicants = deviceGraph.GetArticles<Module>(device)
                .Where(AllowedForDeviceCreation)
                .ToList();
            // Modules are preferred: only when no allowed module is found does the rule fall back
            // to every allowed article of the device.
            return applicants.Any()
                ? applicants
                : deviceGraph.GetArticles<Article>(device)
                    .Where(AllowedForDeviceCreation);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            base.OnDeviceSelected(deviceGraph);
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            // The non-short-circuit | makes the helper run for every article even after one has
            // already reported a change.
            var changed = GetArticlesToCheck(deviceGraph, device)
                .Aggregate(false, (current, module) => current | Dc24VoltRuleHelper.CreateOrRemoveNetworkInterfacesForPowerSupply(ProductService, SolutionGraph, module));

            if (changed)
            {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator);
            }
        }

        public override void Then()
        {
            base.Then();
            MarkAsDone<CreateDc24VoltNetworkInterfaceAutoRule>();
        }

        public override bool When()
        {
            if (!IsDone<Dc24Volt.Auto.ChangeRedundancyModuleAutoRule>())
            {
                return false;
            }

            // Returns true whenever the redundancy rule is done, even if no device matched, so
            // Then still runs and marks this rule done; SitopSystem is the one power supply type
            // left out.
            if (base.When())
            {
                IterateDevices(device => DeviceTypes.PowerSupplies.GetAll().Except(new[] {DeviceTypeIds.SitopSystem}).Contains(device.DeviceTypeId));
            }

            return true;
        }
    }
}
