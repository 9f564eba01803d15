/*
 * Auto rule that fires only after a RemoveOldWlanDistanceCalculationAutoRule pass fact can be
 * resolved. Then inserts a RulePassedFact for this rule.
 */
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.WlanDistanceCalculator.Auto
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

      if (FactLocator.Resolve<IRulePassedFact<RemoveOldWlanDistanceCalculationAutoRule>>(this).FirstOrDefault() == null)
      {
        return false;
      }

      return true;
    }
  }
}
