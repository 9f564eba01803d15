using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S71500.Auto
{
    /// <summary>
    /// S7-1500 variant of the SIMATIC/SIPLUS catalog rule; the base class does the catalog work.
    /// </summary>
    public class SetSimaticSiplusCatalogRule : BaseSetSimaticSiplusCatalogRule
    {
        /// <summary> Is called after passing the WhenPart (before the When) to check if the rule is applicable.</summary>
        public override bool When()
        {
            if (!base.When()) // WhenPart not successful
                return false;

            // Applies only when at least one S7-1500 device exists.
            return IterateDevices(d =>
                DeviceTypes.Controller.S1500 == d.DeviceTypeId);
        }

        /// <summary> Is called when passing of the WhenPart and When. Implement your modifications here.</summary>
        public override void Then()
        {
            // Then-Part of the super class
            base.Then();

            // AllAutoRulesCompletedRule waits for this fact.
            FactLocator.Insert(new RulePassedFact<SetSimaticSiplusCatalogRule>(), this);
        }
    }
}
