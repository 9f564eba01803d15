/*
 * Gates the end of the ET200_ECO automatic phase on five prerequisite rules. When passes once a
 * passed fact exists for each of them, and Then inserts this rule's own passed fact for later
 * ET200_ECO rules to test.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECO.Auto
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

			// Every prerequisite is checked the same way: an empty Resolve result makes
			// FirstOrDefault null and closes the gate, while one or more facts of that type open
			// it.
			if (FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).FirstOrDefault() == null)
			{
				return false;
			}
			if (FactLocator.Resolve<IRulePassedFact<NotExistsRackAutoRule>>(this).FirstOrDefault() == null)
			{
				return false;
			}
            if (FactLocator.Resolve<IRulePassedFact<DisableRackOrderAutoRule>>(this).FirstOrDefault() == null)
            {
                return false;
            }
            if (FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).FirstOrDefault() == null)
			{
				return false;
			}
			if (FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).FirstOrDefault() == null)
			{
				return false;
			}

			return true;
		}
	}
}
