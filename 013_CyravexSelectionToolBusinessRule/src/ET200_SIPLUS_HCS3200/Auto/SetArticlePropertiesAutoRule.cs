/*
 * Runs the base article-property step for devices of type "SIPLUS_HCS3200", then records the
 * passed fact that AllAutoRulesCompletedRule in this namespace waits for.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS3200.Auto
{
	public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
	{
		public override void Then()
		{
			base.Then();

			// Finishes this rule by committing a boolean rule successful fact.
			FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
		}

		public override bool When()
		{
			if (!base.When())
				return false;

			return IterateDevices(d => "SIPLUS_HCS3200" == d.DeviceTypeId);
		}
	}
}
