/*
 * Runs the base catalog rule only when an ET200_ISP device matches, then inserts a pass fact so
 * that AllAutoRulesCompletedRule, which waits for it, can complete.
 */
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP.Auto
{
    public class SetSimaticSiplusCatalogRule : BaseSetSimaticSiplusCatalogRule
    {
        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<SetSimaticSiplusCatalogRule>(), this);
        }
    }
}
