using Cyravex.Hmi.Toolbox;

using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Service.Product;
using Cyravex.Common.Container;
using Cyravex.Graph;
using Cyravex.Helper;
using Cyravex.Localization;
using Cyravex.Persistence;
using Cyravex.Persistence.Entity;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.Rule.Fact.Contract;
using Cyravex.Runtime;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ComfortPanelPro.Auto {
	/// <summary>
	/// Inserts the completion fact for ComfortPanelPro auto rules, but only after rack information
	/// is set.
	/// </summary>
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

			// Until SetRackInfosAutoRule has marked itself done, rules that depend on this fact
			// would see slot data that is not yet complete.
			if (!IsDone<SetRackInfosAutoRule>())
				return false;

			return true;
		}

		#endregion Overrides of BaseSelectionRuleBase
	}
}
