/*
 * Acts as the final gate of the ET200M auto-rule chain. When succeeds only after passed facts from
 * twelve rules are present, checked one after another, with the first missing one ending the check
 * with false. Then just records this rule's own passed fact so later rules can depend on the whole
 * chain having run.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto {
    public class AllAutoRulesCompletedRule : BaseRule {
        public AllAutoRulesCompletedRule() {
            this.RuleType = "Auto";
        }

        /// <summary>
        /// The fact inserted here is the only effect of this rule; it changes no solution data.
        /// </summary>
        public override void Then() {
            base.Then();
            this.FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        /// <summary>
        /// Each check asks only whether at least one passed fact of that rule type resolves for
        /// this rule. The order of checks does not change the result, only which check returns
        /// false first.
        /// </summary>
        public override bool When() {
            if (!base.When()) {
                return false;
            }
            if (this.FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).
                  FirstOrDefault() == null) {
                return false;
            }
            if (this.FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null) {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<MustChangedRackLengthAutoRule>>(this).
                  FirstOrDefault() == null) {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).
                  FirstOrDefault() == null) {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).
                FirstOrDefault()==null) {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<RedundantPowerSupplyModuleAutoRule>>(this).
                  FirstOrDefault() == null) {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<SeparatorModuleAutoRule>>(this).
                    FirstOrDefault()==null) {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<ActiveBackplaneBusModulesAutoRule>>(this).
                    FirstOrDefault()==null) {
                return false;
            }

            if (this.FactLocator.Resolve<IRulePassedFact<CableCellForDi326ExAutoRule>>(this).
                    FirstOrDefault()==null) {
                return false;
            }
            if (this.FactLocator.Resolve<IRulePassedFact<FrontConnectorCountChangeAutoRule>>(this).
                    FirstOrDefault()==null) {
                return false;
            }
            if (this.FactLocator.Resolve<IRulePassedFact<SetSimaticSiplusCatalogRule>>(this).
                    FirstOrDefault()==null) {
                return false;
            }
            if (this.FactLocator.Resolve<IRulePassedFact<RedundantInterfaceModuleAutoRule>>(this).
                    FirstOrDefault()==null) {
                return false;
            }

            // Reached only when all twelve facts were found.
            return true;
        }
    }
}
