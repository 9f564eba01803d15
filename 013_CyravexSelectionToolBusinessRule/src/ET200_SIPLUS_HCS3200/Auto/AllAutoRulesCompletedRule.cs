/*
 * Signals that the SIPLUS_HCS3200 auto rules have finished. When holds only if base.When passes
 * and a passed fact exists for each of NotExistsRackAutoRule, SetDevicePropertiesAutoRule and
 * SetArticlePropertiesAutoRule in this namespace. Then inserts this rule's own passed fact for
 * rules that wait on it.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS3200.Auto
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

			if (FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null)
			{
				return false;
			}
			if (FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault() == null)
			{
				return false;
			}
			if (FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).FirstOrDefault() == null)
			{
				return false;
			}

			return true;
		}
	}
}
