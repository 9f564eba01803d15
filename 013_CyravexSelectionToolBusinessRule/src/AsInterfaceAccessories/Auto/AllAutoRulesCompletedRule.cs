/*
 * Gates the end of the AS-Interface accessories auto phase. When is true only when the base check
 * passes and a passed fact for ArticleInWrongDeviceTypeRule resolves. Then inserts this rule's own
 * passed fact, so later rules can depend on the auto phase being complete.
 */
namespace Cyravex.SelectionTool.Business.Rules.AsInterfaceAccessories.Auto
{
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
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

            var passedFactArticleInWrongDeviceType = this.FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this);

            // No other auto rule is awaited in this device type, so this single check is the whole
            // condition.
            if(passedFactArticleInWrongDeviceType.FirstOrDefault() == null)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
