/*
 * Makes sure every module in the "DigitalInput326Ex" article group, plugged in a rack of an
 * ET200_M device, carries a "CableCell" accessory. For each such module without one, an accessory
 * with a fixed article number is created, tagged as auto-created and added through the global
 * solution graph. The device subgraph is replaced once if anything was added. The passed fact is
 * inserted at the end of OnDeviceSelected, not in Then.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto {
    public class CableCellForDi326ExAutoRule : BaseDeviceAutoRule {
        public CableCellForDi326ExAutoRule() {
            this.RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
            // All work happens per selected device here, and this rule's Then is not overridden.
            var solutionModified = false;
            var solutionGraph = this.FactLocator.ResolveGlobal<ISolutionGraph>();
            if (null == solutionGraph) {
                throw new NullReferenceException("solutionGraph");
            }

            var device = this.GetDevice(deviceGraph);
            if (device == null) {
                throw new RuleException(this, "Device ist null");
            }
            // Lets go trough all Modules that are plugged in a rack of the device where the ArticleGroup
            // 'DigitalInput326Ex' is a member of 
            var modulesFromDigitalInput326ExArticleGroup =
                DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device
                        ).Where(
                        mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "DigitalInput326Ex")).ToList();

            foreach (var module in modulesFromDigitalInput326ExArticleGroup) {
                // Existing accessories are read from deviceGraph, while new ones are added to
                // solutionGraph. A module already holding any "CableCell" accessory, user-plugged
                // or not, is left alone.
                if (!ModuleHelper.GetAccessories(deviceGraph, module).Any(
                    acc => ProductService.IsMemberOfArticleGroup(acc.Mlfb, "CableCell"))) {
                    var cableCellAccessory = SolutionFactory.CreateAccessory("6ES7393-4AA00-0AA0");
                    cableCellAccessory.Properties.Add("CreatedByAutoRule", Boolean.TrueString);
                    ArticleHelper.AddAccessory(solutionGraph, module, new[] { cableCellAccessory });
                    solutionModified = true;
                }
            }
            // The subgraph is replaced only once per device, after all modules have been handled.
            if (solutionModified) {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }

            FactLocator.Insert(new RulePassedFact<CableCellForDi326ExAutoRule>(), this);
        }

        public override bool When() {
            if (!base.When()) {
                return false;
            }
            return this.IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }
}
