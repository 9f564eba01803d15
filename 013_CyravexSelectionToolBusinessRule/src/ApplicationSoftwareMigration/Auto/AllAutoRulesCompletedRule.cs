/*
 * Marks the end of the application software migration auto phase. When succeeds only after the
 * base check passes and passed facts resolve for both CreateArticleAutoRule and
 * SetConfigurationIncompleteAutoRule. Then inserts this rule's own passed fact, so later rules can
 * wait on it.
 */
namespace Cyravex.SelectionTool.Business.Rules.ApplicationSoftwareMigration.Auto
{
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using System.Linq;

    /// <summary>
    /// Checks, if all Auto Rules completed and creates the PassedFact<AllAutoRulesCompleted>() if yes.
    /// </summary>
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
            : base()
        {
            this.RuleType = RuleTypes.Auto;
        }

        #region Methods

        public override void Then()
        {
            base.Then();

            this.FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            if(base.When() == false)
            {
                return false;
            }

            // An empty resolve result means the create-article rule has not yet inserted its
            // passed fact, so this rule must not fire yet.
            var passedFactCreateArticle = this.FactLocator.Resolve<IRulePassedFact<CreateArticleAutoRule>>(this);

            if(passedFactCreateArticle.FirstOrDefault() == null)
            {
                return false;
            }

            var passedFactSetConfigurationIncomplete = this.FactLocator.Resolve<IRulePassedFact<SetConfigurationIncompleteAutoRule>>(this);

            if(passedFactSetConfigurationIncomplete.FirstOrDefault() == null)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
