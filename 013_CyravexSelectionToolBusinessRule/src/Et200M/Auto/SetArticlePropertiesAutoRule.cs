/*
 * Applies the inherited set-article-properties behavior to ET200_M devices only. After base.Then()
 * completes, it records a RulePassedFact for this rule.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Et200M.Auto
{
    /// <summary>
    /// ET200M|8305
    /// </summary>
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            // Limits IterateDevices to devices whose DeviceTypeId is exactly "ET200_M".
            return (IterateDevices(d => ("ET200_M" == d.DeviceTypeId)));
        }

        public override void Then()
        {
            base.Then();
            FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }
    }
}
