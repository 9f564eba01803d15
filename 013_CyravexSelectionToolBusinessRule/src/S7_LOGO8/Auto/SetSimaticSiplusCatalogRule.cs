/*
 * Runs the inherited catalog-setting logic for LOGO8 devices, then records a passed fact for this
 * rule.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8.Auto
{
	public class SetSimaticSiplusCatalogRule : BaseSetSimaticSiplusCatalogRule
    {
        public override void Then()
        {
            base.Then();
            // The fact is inserted only after base.Then() returns, so it is not inserted if the
            // base step throws.
            FactLocator.Insert(new Cyravex.Rule.Fact.RulePassedFact<SetSimaticSiplusCatalogRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "LOGO8" == d.DeviceTypeId);
        }
    }
}
