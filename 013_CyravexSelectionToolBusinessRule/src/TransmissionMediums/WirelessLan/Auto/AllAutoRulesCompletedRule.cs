/*
 * Auto rule that fires once IsDone reports AddPhysicalConnectionAutoRule as done. Then inserts a
 * RulePassedFact for this rule.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.TransmissionMediums.WirelessLan.Auto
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

      if(!IsDone<AddPhysicalConnectionAutoRule>())
      {
        return false;
      }

      return true;
    }
  }
}
