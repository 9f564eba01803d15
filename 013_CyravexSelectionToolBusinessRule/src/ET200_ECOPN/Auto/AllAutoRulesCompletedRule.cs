using System.Linq;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECOPN.Auto
{
    /// <summary>
    /// Gate rule for the ET200_ECOPN automatic rules. It fires only once every listed rule has
    /// inserted its RulePassedFact; the ET200_ECOPN check rules wait for its own passed fact.
    /// </summary>
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).Any()
                && FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).Any()
                && FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).Any()
                && FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).Any();
        }
    }
}
