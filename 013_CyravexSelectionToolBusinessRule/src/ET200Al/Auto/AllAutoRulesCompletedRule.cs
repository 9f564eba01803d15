using System.Linq;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.GeneralInitial;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al.Auto
{
	/// <summary>
	/// Gate rule for the ET200_AL automatic rules. It fires only once every listed rule has
	/// inserted its RulePassedFact; the ET200_AL base rule waits for its own passed fact.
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

			FactLocator.Insert(new RulePassedFact<AllAutoRulesCompletedRule>(), this);
		}

		public override bool When()
		{
			if (!base.When())
			{
				return false;
			}

			return FactLocator.Resolve<IRulePassedFact<ArticleInWrongDeviceTypeRule>>(this).Any()
				&& FactLocator.Resolve<IRulePassedFact<ConnectInterfaceModuleWithIoModulesAutoRule>>(this).Any()
				&& FactLocator.Resolve<IRulePassedFact<ConnectSecondRackAutoRule>>(this).Any()
				&& FactLocator.Resolve<IRulePassedFact<DisableRackOrderAutoRule>>(this).Any()
				&& FactLocator.Resolve<IRulePassedFact<RemoveInterfaceConnectionAutoRule>>(this).Any()
				&& FactLocator.Resolve<IRulePassedFact<RenameSlotsAutoRule>>(this).Any()
				&& FactLocator.Resolve<IRulePassedFact<SetArticlePropertiesAutoRule>>(this).Any()
				&& FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).Any();
		}
	}
}
