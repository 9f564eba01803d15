/*
 * Fills up the front connectors of the modules in the racks of each ET200_M device. For every
 * module that already has at least one "FrontConnector" article, it compares the count with the
 * catalog "FrontConnectorCount". It then adds copies of the first connector's article number until
 * the counts match. The device subgraph is replaced when anything was added. Then only records the
 * passed fact that AllAutoRulesCompletedRule needs.
 */
using System;
using System.Linq;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto {
    public class FrontConnectorCountChangeAutoRule : BaseDeviceAutoRule {
        public FrontConnectorCountChangeAutoRule() {
            this.RuleType = "Auto";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
            var solutionGraph = this.FactLocator.ResolveGlobal<ISolutionGraph>();
            var device = this.GetDevice(deviceGraph);
            bool modified = false;

            // Modules without any front connector are skipped; the rule only tops up existing ones
            // and never picks a connector type itself.
            foreach (var module in DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device)) {
                var frontConnectors = ArticleHelper.GetDirectArticles(deviceGraph, module).
                                   Where(art => ProductService.IsMemberOfArticleGroup(art.Mlfb, "FrontConnector")).
                                   ToList();
                if (frontConnectors.Any()) {
                    var maxConnectorsPerModule = ProductService.GetArticlePropertyValue(module.Mlfb,
                                                                                        "FrontConnectorCount").ReplaceNullValue(1);
                    // Example: FrontConnectorCount 2 with one connector present gives 2 − 1 = 1,
                    // so one copy is added. With three present, 2 − 3 = −1 is below 1, so nothing
                    // is added and no connector is removed.
                    var needConnectorCount = maxConnectorsPerModule - ValueWithUnit.Create(frontConnectors.Count.ToString(), Unit.Number);
                    if (!(needConnectorCount < ValueWithUnit.Create("1", Unit.Number))) {
                        var mlfb = frontConnectors.First().Mlfb;
                        // Counts down in steps of one until zero, creating a separate auto-tagged
                        // accessory each time, all with the first connector's article number.
                        while (needConnectorCount > ValueWithUnit.Create("0", Unit.Number)) {
                            var frontConnectorAccessory = SolutionFactory.CreateAccessory(mlfb);
                            frontConnectorAccessory.Properties.Add("CreatedByAutoRule", Boolean.TrueString);
                            ArticleHelper.AddAccessory(solutionGraph, module, new[] { frontConnectorAccessory });
                            needConnectorCount -= ValueWithUnit.Create("1", Unit.Number);
                        }
                        modified = true;
                    }
                }
            }
            if (modified) {
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        /// <summary>
        /// The passed fact is inserted in Then, separately from the per-device work in
        /// OnDeviceSelected.
        /// </summary>
        public override void Then() {
            base.Then();
            this.FactLocator.Insert(new RulePassedFact<FrontConnectorCountChangeAutoRule>(), this);
        }

        public override bool When() {
            if (!base.When()) {
                return false;
            }
            return this.IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }
}
