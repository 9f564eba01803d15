/*
 * Signals that the ComfortPanel_StarterKits automatic rules are complete by inserting a
 * RulePassedFact for this rule type. When adds nothing to the base conditions, so the fact is
 * inserted whenever the base When passes. ProductAvailabilityInfoRule in this namespace waits for
 * this fact.
 */
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ComfortPanel_StarterKits.Auto {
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


			return true;
		}
		#endregion Overrides of BaseSelectionRuleBase
	}
}
