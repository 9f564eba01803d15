using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXR300WG.Auto
{
    /// <summary>
    /// Marks the end of automatic processing for "ScalanceXR300WG" once every listed rule is done.
    /// </summary>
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
            // Unlike the "ScalanceXR300" version, this list does not wait for
            // SetSlotsToModulesAutoRule.
            return base.When()
                && this.IsDone<ArticleInWrongDeviceTypeRule>()
                && this.IsDone<NotExistsRackAutoRule>()
                && this.IsDone<SetRackInfoAutoRule>()
                && this.IsDone<CreateDc24VoltNetworkInterfaceAutoRule>();
        }
    }
    }
