/*
 * Marks the Software auto phase as finished. When requires base.When plus IsDone for
 * CreateArticleAutoRule and SetConfigurationIncompleteAutoRule. Both of those rules call
 * MarkAsDone at the end of their Then. Then inserts a passed fact for this rule.
 */
namespace Cyravex.SelectionTool.Business.Rules.Software.Auto {
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;

    public class AllAutoRulesCompletedRule : BaseRule {
        public AllAutoRulesCompletedRule() {
            this.RuleType = "Auto";
        }
        public override void Then() {
            base.Then();
            this.FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }
        public override bool When() {
            if (!base.When()) {
                return false;
            }
            // These are done markers set by MarkAsDone, not the passed facts that the SitopPsu8600
            // variant resolves.
            if (!this.IsDone<CreateArticleAutoRule>()) {
                return false;
            }
            if (!this.IsDone<SetConfigurationIncompleteAutoRule>()) {
                return false;
            }
            return true;
        }
    }
}
