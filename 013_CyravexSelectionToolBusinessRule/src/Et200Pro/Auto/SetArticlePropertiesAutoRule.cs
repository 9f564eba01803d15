/*
 * Limits the inherited article-property rule to devices of one type. After the inherited Then
 * runs, it records a RulePassedFact for this class, which AllAutoRulesCompletedRule requires.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto
{
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
         }

        public override void Then()
        {
            base.Then();
        
            // Typed for this subclass so that the completion check finds it.
            FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }
    }
}
