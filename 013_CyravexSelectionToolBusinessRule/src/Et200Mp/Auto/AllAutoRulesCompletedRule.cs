/*
 * Checks that ten named auto rules have each left a RulePassedFact, then records its own passed
 * fact. When asks the fact locator for each fact through HasPassed, and Then runs only after that
 * check holds.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto
{
    /// <summary>
    /// Final gate: it passes only once every ET200MP auto rule has recorded its passed fact.
    /// </summary>
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            this.RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();
            // Records this rule's own passed fact, so rules that look up IRulePassedFact for this
            // type can wait for this gate.
            this.FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            // The && chain stops at the first rule without a fact, so one missing fact blocks the
            // whole gate.
            return base.When()
                && this.HasPassed<ArticleInWrongDeviceTypeRule>()
                && this.HasPassed<NotExistsRackAutoRule>()
                && this.HasPassed<MustChangedRackLengthAutoRule>()
                && this.HasPassed<SetArticlePropertiesAutoRule>()
                && this.HasPassed<SetDevicePropertiesAutoRule>()
                && this.HasPassed<SetSimaticSiplusCatalogRule>()
                && this.HasPassed<ChangeSlotCountByImAutoRule>()
                && this.HasPassed<ChangeSlotZeroVisibilityAutoRule>()
                && this.HasPassed<Is32ModulesAllowedAutoRule>()
                && this.HasPassed<RenameSlotsByImAutoRule>();
        }

        private bool HasPassed<T>() where T : IRule
        {
            // Passes when the locator returns at least one non-null fact for T.
            return this.FactLocator.Resolve<IRulePassedFact<T>>(this).FirstOrDefault() != null;
        }
    }
}
