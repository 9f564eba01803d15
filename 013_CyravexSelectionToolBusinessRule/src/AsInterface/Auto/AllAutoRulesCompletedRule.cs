/*
 * Gates the end of the AS-Interface auto phase. When is true only once the base check passes and
 * passed facts resolve for ArticleInWrongDeviceTypeRule, NotExistsRackAutoRule,
 * SetNetworkInterfaceAutoRule and PlugArticleInRackAutoRule. They are checked in that order, and
 * When returns false at the first missing one. Then inserts this rule's own passed fact to signal
 * that the auto phase for this device type is finished.
 */
namespace Cyravex.SelectionTool.Business.Rules.AsInterface.Auto
{
    using Cyravex.Rule;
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

            if(passedFactArticleInWrongDeviceType.FirstOrDefault() == null)
            {
                return false;
            }

            // The rack, plug and network interface rules form a chain: PlugArticleInRackAutoRule
            // waits on NotExistsRackAutoRule, and SetNetworkInterfaceAutoRule waits on
            // PlugArticleInRackAutoRule. All three facts being present therefore means the chain
            // ran to its end.
            var passedFactNotExistsRackAutoRule = this.FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this);

            if(passedFactNotExistsRackAutoRule.FirstOrDefault() == null)
            {
                return false;
            }

            var passedFactSetNetworkInterfaceAutoRule = this.FactLocator.Resolve<IRulePassedFact<SetNetworkInterfaceAutoRule>>(this);

            if(passedFactSetNetworkInterfaceAutoRule.FirstOrDefault() == null)
            {
                return false;
            }

            var passedFactPlugArticleInRackAutoRule = this.FactLocator.Resolve<IRulePassedFact<PlugArticleInRackAutoRule>>(this);

            if(passedFactPlugArticleInRackAutoRule.FirstOrDefault() == null)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
