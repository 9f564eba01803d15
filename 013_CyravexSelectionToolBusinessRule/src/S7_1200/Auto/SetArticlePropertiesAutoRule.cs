/*
 * Applies the shared article-property auto rule to S7_1200 devices only, and once its base action
 * has run, records a passed fact for this rule type.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Filters;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.SelectionTool.Business.Rules.S7_1200.Auto
{
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        public override bool When()
        {
            if (!base.When()) return false;

            return IterateDevices(d => d.DeviceTypeId == "S7_1200");
        }

        public override void Then()
        {
            base.Then();
            // AllAutoRulesCompletedRule requires this fact, so without it that rule never passes.
            FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }
    }
}
