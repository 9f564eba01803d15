/*
 * Limits the catalog-setting behaviour inherited from BaseSetSimaticSiplusCatalogRule to S7_400
 * devices, and after the base action runs inserts a RulePassedFact for this rule.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_400.Auto
{
    public class SetSimaticSiplusCatalogRule : BaseSetSimaticSiplusCatalogRule
    {
        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<SetSimaticSiplusCatalogRule>(), this);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
