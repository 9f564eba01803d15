using System;
using System.Linq;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.MigrationConsultingSupport.Auto
{
	/// <summary>
	///   The Rule AllAutoRulesCompleted.
	/// </summary>
	public class AllAutoRulesCompletedRule : BaseRule
	{
		/// <summary>
		/// Main constructor.
		/// </summary>
		public AllAutoRulesCompletedRule()
		{
			RuleType = "Auto";
		}

		/// <summary>
		///   Called when the rule fires.
		/// </summary>
		public override void Then()
		{
			base.Then();

			// Other rules can resolve this fact to know that all auto rules have run.
			FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
		}

		/// <summary>
		/// IRule implementation.
		/// </summary>
		public override Boolean When()
		{
			if (!base.When())
			{
				return false;
			}

			// Fires only once both the article creation rule and the incomplete configuration rule
			// have inserted their passed facts.
			if (FactLocator.Resolve<IRulePassedFact<CreateArticleAutoRule>>(this).FirstOrDefault() == null)
			{
				return false;
			}

			if (FactLocator.Resolve<IRulePassedFact<SetConfigurationIncompleteAutoRule>>(this).FirstOrDefault() == null)
			{
				return false;
			}

			return true;
		}
	}
}
