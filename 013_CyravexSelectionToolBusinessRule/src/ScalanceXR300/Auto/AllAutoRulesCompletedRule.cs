/*
 * Closes the ScalanceXR300 automatic rule chain. When holds only if the base check passes and five
 * other rules are marked done. Then marks this rule done so that later rules can test for it.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXR300.Auto
{
    public class AllAutoRulesCompletedRule : BaseRule
    {
        public AllAutoRulesCompletedRule()
        {
            RuleType = "Auto";
        }

        /// <summary>
        /// Actions that have to be done after When and Then are processed. Like inventing new facts, etc.
        /// </summary>
        public override void Then()
        {
            base.Then();
            this.MarkAsDone<AllAutoRulesCompletedRule>();
        }

        public override bool When()
        {
            // The && chain stops at the first unfinished rule, so the later IsDone checks are not
            // run once one fails.
            return base.When()
                && this.IsDone<ArticleInWrongDeviceTypeRule>()
                && this.IsDone<NotExistsRackAutoRule>()
                && this.IsDone<SetRackInfoAutoRule>()
                && this.IsDone<SetSlotsToModulesAutoRule>()
                && this.IsDone<CreateDc24VoltNetworkInterfaceAutoRule>()                
                ;
        }
    }
}
