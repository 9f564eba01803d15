/*
 * Signals that the Y_Link auto rules have finished. When holds only after base.When passes and a
 * passed fact for CreateArticleAutoRule can be resolved, and Then adds this rule's own passed
 * fact.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_Y_Link.Auto
{
	public class AllAutoRulesCompletedRule : BaseRule
	{
		public AllAutoRulesCompletedRule()
		{
			RuleType = "Auto";
		}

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

			if (FactLocator.Resolve<IRulePassedFact<CreateArticleAutoRule>>(this).FirstOrDefault() == null)
			{
				return false;
			}

			return true;
		}
	}
}
