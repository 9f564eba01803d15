/*
 * Limits the base catalog rule to ET200_MP devices and, after the base Then, records a passed fact
 * so other rules can see that it ran.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto
{
    public class SetSimaticSiplusCatalogRule : BaseSetSimaticSiplusCatalogRule
    {
        #region Methods

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<SetSimaticSiplusCatalogRule>(), this);
        }

        #endregion
    }
}
