using Cyravex.Rule.Fact;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    /// <summary>
    /// Applies the SIMATIC/SIPLUS catalog settings for ET200_S devices and records that this rule
    /// has run.
    /// </summary>
    public class SetSimaticSiplusCatalogRule : BaseSetSimaticSiplusCatalogRule
    {
        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }

        /// <summary>
        /// Rule action
        /// </summary>
        public override void Then()
        {
            base.Then();
            // tells other rules that rule with this class name already ran
            FactLocator.Insert(new RulePassedFact<SetSimaticSiplusCatalogRule>(), this);
        }
    }
}
