/*
 * Limits the inherited article-property rule to ET200_MP devices. After the base Then runs, it
 * inserts its own passed fact, which AllAutoRulesCompletedRule requires before it can fire.
 */
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp.Auto
{
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d=>"ET200_MP" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }
    }
}
