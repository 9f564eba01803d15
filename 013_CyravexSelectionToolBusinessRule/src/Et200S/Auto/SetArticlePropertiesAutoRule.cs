/*
 * Limits the inherited article-property rule to ET200_S devices, then records a RulePassedFact for
 * this rule once the base Then has run.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Graph;

namespace Cyravex.SelectionTool.Business.Rules.ET200S.Auto
{
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }
    }
}
