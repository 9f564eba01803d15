
/*
 * Marks the end of the ComfortPanelPro automatic rules by inserting a RulePassedFact for this rule
 * type, which rules resolving that fact can wait on.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Runtime;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.Auto {
	public class AllAutoRulesCompletedRule : BaseRule {
		public AllAutoRulesCompletedRule() {
			RuleType = "Auto";
		}

		#region Overrides of AbstractSelectionRuleBase



		public override void Then() {
			base.Then();

			FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
		}


		#endregion Overrides of AbstractSelectionRuleBase

		#region Overrides of BaseSelectionRuleBase

		public override bool When() {
			if (!base.When())
				return false;

			// SetRackInfosAutoRule calls MarkAsDone at the end of its Then, so this rule fires
			// only after the rack infos are set.
			if (!IsDone<SetRackInfosAutoRule>())
				return false;

			return true;
		}

		#endregion Overrides of BaseSelectionRuleBase
	}
}
