/*
 * Completes the automatic rules for condition monitoring systems through the fact store rather
 * than MarkAsDone. When succeeds only once NotExistsRackAutoRule has inserted its RulePassedFact.
 * Then inserts a matching RulePassedFact for this rule.
 */
using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ConditionMonitoringSystems.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        #region Constructors
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }
        #endregion

        #region Public Methods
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

            // NotExistsRackAutoRule inserts this fact at the end of its Then, so a null result
            // here means the rack creation has not run yet.
            var notExistsRackRule = FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault();
            if (null == notExistsRackRule)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
