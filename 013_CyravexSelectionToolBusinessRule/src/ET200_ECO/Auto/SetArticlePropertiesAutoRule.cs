/*
 * Restricts the shared article-property auto rule to devices whose DeviceTypeId is exactly
 * "ET200_ECO". After the base Then, it inserts the passed fact that the ET200_ECO
 * AllAutoRulesCompletedRule waits for.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECO.Auto
{
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices((d) => "ET200_ECO" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();

            FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }
    }
}
