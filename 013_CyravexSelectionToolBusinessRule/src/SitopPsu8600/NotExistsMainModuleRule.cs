/*
 * Reports an Error for SitopPsu8600 devices with a rack whose slot at position 0 holds no main
 * module. A main module is an article in either the 20A or the 40A main-module article group. The
 * rule waits for AllAutoRulesCompletedRule's passed fact. On a violation it retracts both the
 * device and its whole graph.
 */
namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600 {
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;
    using System;
    using System.Linq;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Business.SelectionTool.Model;

    public class NotExistsMainModuleRule : BaseDeviceRule {

        public NotExistsMainModuleRule() {
            this.RuleType = "Error";
        }

        /// <summary>
        /// The || evaluates left to right, so the 40A group is queried only when the article is not
        /// in the 20A group.
        /// </summary>
        private bool IsMainModule(Article article) {
            const string Main20AGroup = "SitopPsu8600MainModule20A";
            const string Main40AGroup = "SitopPsu8600MainModule40A";
            return this.ProductService.IsMemberOfArticleGroup(article.Mlfb, Main20AGroup) ||
                   this.ProductService.IsMemberOfArticleGroup(article.Mlfb, Main40AGroup);
        }
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
            if (deviceGraph == null) {
                return;
            }
            var device = this.GetDevice(deviceGraph);
            if (null == device) {
                return;
            }
            foreach (var rack in deviceGraph.GetRacks(device)) {
                // Only the slot with SlotPositionInRack 0 counts. A main module plugged in any
                // other slot does not satisfy the rule.
                var firstSlot = deviceGraph.GetSlots(rack).FirstOrDefault(slot => 0 == slot.SlotPositionInRack);

                // The predicate article => true keeps every article found for that slot.
                var allModules = deviceGraph.GetArticles(firstSlot, article => true);
                // Any stops at the first main module. A slot with no articles yields no match and
                // so leads to a violation.
                if (allModules.Any(this.IsMainModule)) {
                    continue;
                }
                // The loop goes on after a violation. Two racks without a main module therefore
                // add two violations and retract the device and graph twice.
                this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                this.FactLocator.Retract(device);
                this.FactLocator.Retract(deviceGraph);
            }
        }
        public override bool When() {
            if (!base.When()) {
                return false;
            }
            if (!this.FactLocator.Resolve<IRulePassedFact<Auto.AllAutoRulesCompletedRule>>(this).Any()) {
                return false;
            }
            if (!this.IterateDevices(d => "SitopPsu8600" == d.DeviceTypeId)) {
                return false;
            }
            return true;
        }
    }
}
