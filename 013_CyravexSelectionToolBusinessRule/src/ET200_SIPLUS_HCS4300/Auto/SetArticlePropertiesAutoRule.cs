/*
 * Applies BaseSetArticlePropertiesAutoRule only to SIPLUS_HCS4300 devices and, after the base
 * work, inserts the pass fact that AllAutoRulesCompletedRule waits for.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300.Auto
{
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "SIPLUS_HCS4300" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();

            // The pass fact is inserted after base.Then, so article properties are already set
            // when other rules see it.
            FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }
    }
}
