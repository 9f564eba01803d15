/*
 * Signals that automatic processing of SENTRON PAC devices is finished: When waits for
 * ArticleInWrongDeviceTypeRule and the rack, rack-info and module-slot auto rules to be done. Then
 * marks this rule done, and CommunicationModuleRule waits for that fact before checking modules.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.SentronPac.Auto
{
    /// <summary>
    /// Marks the end of automatic processing for "SentronPac" once every listed rule is done.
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
            this.MarkAsDone<AllAutoRulesCompletedRule>();
        }

        public override bool When()
        {
            // The checks stop at the first rule not yet done.
            return base.When()
                && this.IsDone<ArticleInWrongDeviceTypeRule>()
                && this.IsDone<NotExistsRackAutoRule>()
                && this.IsDone<SetRackInfoAutoRule>()
                && this.IsDone<SetSlotsToModulesAutoRule>();
        }
    }
}
