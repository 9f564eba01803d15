using System.Linq;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc.Auto
{
    /// <summary>
    /// A rule detecting the end of all typepackage rules an creating the
    /// final all completed fact.
    /// used as broker for all automatic IPC Generation Rules
    /// </summary>
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }
        /// <summary>
        /// Checks if all typepackage rules are done and creates the
        /// fact when its happen.
        /// </summary>

        public override void Then()
        {
            base.Then();

            // Inserting this fact marks the end of the whole automatic IPC step for rules that
            // wait on it.
            this.FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Waits for the passed fact of ArticleMlfbChangedAutoRule; if it is missing, for
            // example after the early return in its loop, this rule never fires.
            var articlesAdjustedFact = base.FactLocator.Resolve<IRulePassedFact<ArticleMlfbChangedAutoRule>>(this).FirstOrDefault();

            if (null == articlesAdjustedFact)
            {
                return false;
            }


            // Rack slots must also be set before completion is reported.
            if (!IsDone<SetRackInfosAutoRule>())
            {
                return false;
            }



            // The order flag rule must also have passed; all three conditions must be met.
            var checkIpcConfigDone = base.FactLocator.Resolve<IRulePassedFact<SetOrderPropertyAutoRule>>(this).FirstOrDefault();

            if (null == checkIpcConfigDone)
            {
                return false;
            }
            return true;
        }
    }
}
