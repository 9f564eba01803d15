/*
 * Completes the automatic rule chain for this device family. When passes only after base.When
 * succeeds and CreateArticleAutoRule has been marked done. Then records this rule as done, so any
 * rule that checks IsDone for this type waits until the article creation step has finished.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.CompactRtu.Auto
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

            MarkAsDone<AllAutoRulesCompletedRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            if (!IsDone<CreateArticleAutoRule>())
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
