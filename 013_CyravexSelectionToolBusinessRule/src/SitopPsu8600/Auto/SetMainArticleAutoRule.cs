/*
 * Places a main module in the first slot of each SitopPsu8600 rack. When goes on only after
 * NotExistsRackAutoRule has passed. For each selected device graph, a rack whose slot at position
 * 0 is empty or holds an article outside both main module groups receives the device's first
 * unplugged main module, which replaces whatever the slot held. If any rack changed, the device
 * subgraph is replaced once. Every device graph is recorded as a when result, and Then inserts the
 * passed fact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600.Auto
{
    public class SetMainArticleAutoRule : BaseDeviceAutoRule
    {
        public SetMainArticleAutoRule()
        {
            RuleType = RuleTypes.Auto;
        }

        private bool IsMainModule(string mlfb)
        {
            // An article counts as a main module if it belongs to either of the two article
            // groups.
            return ProductService.IsMemberOfArticleGroup(mlfb, "SitopPsu8600MainModule20A") 
                || ProductService.IsMemberOfArticleGroup(mlfb, "SitopPsu8600MainModule40A");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var racks = deviceGraph.GetRacks(device).ToList();
            var changed = false;

            foreach (var rack in racks)
            {
                var firstSlot = deviceGraph.GetSlots(rack).FirstOrDefault(slot => slot.SlotPositionInRack == 0);
                // Racks without a slot at position 0 are skipped.
                if (firstSlot == null ) continue;

                var mainModule = deviceGraph.GetArticles(firstSlot, article => true).FirstOrDefault();
                if (mainModule == null || !IsMainModule(mainModule.Mlfb))
                {
                    var freeMainModule = deviceGraph.GetUnpluggedArticles<Module>(device).FirstOrDefault(module => IsMainModule(module.Mlfb));
                
                    // With no unplugged main module available, the rack stays as it is and the
                    // loop moves on.
                    if (freeMainModule == null) continue;

                    ReplugModule(deviceGraph, freeMainModule, firstSlot);
                    changed = true;
                }
            }

            if (changed)
            {
                // One subgraph replacement per device, made after all its racks have been checked.
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, SolutionGraph, FactLocator );
            }

            // Recorded whether or not anything changed, so every matching device graph reaches
            // Then.
            WhenResults.Add(new RuleConstraint {Object = deviceGraph, Rule = this});
        }

        private void ReplugModule(ISolutionGraph deviceGraph, Module module, Slot slot)
        {
            // Replug main module
            SolutionGraph.UnPlug(module);
            //Remove slot articles from graph
            var newModules = deviceGraph.GetArticles(slot, false, false);
            // The slot's current articles are removed after the module is unplugged, so the slot
            // is empty when the module is plugged in.
            SolutionGraph.Remove(newModules);

            SolutionGraph.Plug(slot, module);
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<SetMainArticleAutoRule>(), this);
        }

        public override bool When()
        {
            // only act, when the not exists rack rule was passed
            var ruleDependency = FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault();
            if (ruleDependency == null)
                return false;

            if (!base.When())
                return false;

            return IterateDevices(d => d.DeviceTypeId == "SitopPsu8600");
        }
    }
}
