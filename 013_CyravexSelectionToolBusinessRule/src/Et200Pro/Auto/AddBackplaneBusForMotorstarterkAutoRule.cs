/*
 * Attaches required accessory articles to certain modules plugged into the racks of each matching
 * device, then refreshes that device's subgraph if anything was added. OnDeviceSelected queues the
 * device graph. Then resolves the global solution graph and walks each queued device's modules in
 * three passes keyed by article group. In each pass it adds an accessory only when the module
 * lacks one with that article number. Afterwards it inserts a RackExistsFact and a RulePassedFact
 * typed for NotExistsRackAutoRule.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto
{
    public class AddBackplaneBusForMotorstarterkAutoRule : BaseDeviceAutoRule
    {

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            // New accessories are added to the global solution graph, so without it the rule
            // throws instead of skipping.
            if (null == solutionGraph)
            {
                throw new System.NullReferenceException(nameof(solutionGraph));
            }

            foreach (var deviceGraph in GetWhenResultObjects<ISolutionGraph>())
            {
                var isDirty = false;
                var device = GetDevice(deviceGraph);
                // Materialized once, because the list is filtered three times below.
                var modules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).ToList();

                // Because && binds tighter than ||, the RepairSwitchSaftyLocal exclusion narrows
                // only the RepairSwitch test. A module in both DirectStarter and
                // RepairSwitchSaftyLocal still matches here and also in the third pass.
                foreach (var module in modules.Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "DirectStarter") || ProductService.IsMemberOfArticleGroup(m.Mlfb, "ReverseStarter") || ProductService.IsMemberOfArticleGroup(m.Mlfb, "DisconnectionModule") || ProductService.IsMemberOfArticleGroup(m.Mlfb, "RepairSwitch") && !ProductService.IsMemberOfArticleGroup(m.Mlfb, "RepairSwitchSaftyLocal")))
                {
                    // Existing accessories are checked first, so running the rule again adds no
                    // duplicate of the same article.
                    if (!ModuleHelper.GetAccessories(deviceGraph, module).Any(a => "3RK1922-2BA00" == a.Mlfb))
                    {
                        var newAccessory = SolutionFactory.CreateAccessory("3RK1922-2BA00");
                        // Tags the accessory as rule-generated with the string form of true.
                        newAccessory.Properties.Add("CreatedByAutoRule", bool.TrueString);
                        ArticleHelper.AddAccessory(solutionGraph, module, newAccessory);

                        isDirty = true;
                    }
                }

                foreach (var module in modules.Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "FrequencyConverter")))
                {
                    if (!ModuleHelper.GetAccessories(deviceGraph, module).Any(a => "6SL3260-2TA00-0AA0" == a.Mlfb))
                    {
                        var newAccessory = SolutionFactory.CreateAccessory("6SL3260-2TA00-0AA0");
                        newAccessory.Properties.Add("CreatedByAutoRule", bool.TrueString);
                        ArticleHelper.AddAccessory(solutionGraph, module, newAccessory);

                        isDirty = true;
                    }
                }

                foreach (var module in modules.Where(m => ProductService.IsMemberOfArticleGroup(m.Mlfb, "RepairSwitchSaftyLocal")))
                {
                    if (!ModuleHelper.GetAccessories(deviceGraph, module).Any(a => "3RK1922-2BA01" == a.Mlfb))
                    {
                        var newAccessory = SolutionFactory.CreateAccessory("3RK1922-2BA01");
                        newAccessory.Properties.Add("CreatedByAutoRule", bool.TrueString);
                        ArticleHelper.AddAccessory(solutionGraph, module, newAccessory);

                        isDirty = true;
                    }
                }

                // The subgraph is replaced only for devices that actually gained an accessory.
                if (isDirty)
                {
                    RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
                }
            }

            FactLocator.Insert(new RackExistsFact(), this);
            FactLocator.Insert(new RulePassedFact<NotExistsRackAutoRule>(), this);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }   

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
