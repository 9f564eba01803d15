/*
 * Adds an Info violation, marked with IAcknowledgebalRule, when the first rack of a SitopPsu8600
 * device carries nothing but main modules. Like NotExistsMainModuleRule, it runs only after the
 * passed fact of AllAutoRulesCompletedRule exists. It uses the same two main-module article
 * groups. Racks after the first are never examined, and nothing is retracted.
 */
namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600 {
    using Cyravex.Business.Rules;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;
    using System;
    using System.Linq;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.SelectionTool.Business.Rules.SitopPsu8600.Auto;

    public class OnlyMainModuleInfoRule : BaseDeviceRule, IAcknowledgebalRule {

        public OnlyMainModuleInfoRule() {
            this.RuleType = "Info";
        }

        /// <summary>
        /// The group names repeat those in NotExistsMainModuleRule. Renaming a group means changing
        /// both rules.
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
            // Only the first rack that GetRacks returns is checked. A device without racks gets no
            // message.
            var rack = deviceGraph.GetRacks(device).FirstOrDefault();
            if(rack == null) {
                return;
            }

            // All returns true for an empty sequence. A rack with no plugged modules therefore
            // also gets the message. With one 20A main module plus one other module, All is false
            // and no message is added.
            var dicAllModulesMainModule = deviceGraph.GetPluggedModules(rack).All(this.IsMainModule);
            if (dicAllModulesMainModule) {
                this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            }
        }
        public override bool When() {
            if (!base.When()) {
                return false;
            }
            if (!this.FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any()) {
                return false;
            }
            if (!this.IterateDevices(d => "SitopPsu8600" == d.DeviceTypeId)) {
                return false;
            }
            return true;
        }
    }
}
