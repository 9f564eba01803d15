using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Filters;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200.Auto
{
    /// <summary>
    /// This auto rule sets SIMATIC or SIPLUS catalog property for articles and solution.
    /// </summary>
    public class SetSimaticSiplusCatalogRule : BaseSetSimaticSiplusCatalogRule
    {
        public override void Then()
        {
            base.Then();
            // Records completion so AllAutoRulesCompletedRule can proceed.
            FactLocator.Insert(new RulePassedFact<SetSimaticSiplusCatalogRule>(), this);
        }

        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "S7_1200");
        }
    }
}
