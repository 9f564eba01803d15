/*
 * Restricts the inherited catalog-setting step of BaseSetSimaticSiplusCatalogRule to ET200_SP
 * devices, then inserts this rule's passed fact.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    public class SetSimaticSiplusCatalogRule : BaseSetSimaticSiplusCatalogRule
    {
        public override bool When()
        {
            if( !base.When() ) return false;

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<SetSimaticSiplusCatalogRule>(), this);
        }
    }
}
