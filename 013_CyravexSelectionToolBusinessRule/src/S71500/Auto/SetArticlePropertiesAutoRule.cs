using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S71500.Auto
{
    /// <summary>
    /// S7-1500 variant of the article-properties rule; the base class sets the properties.
    /// </summary>
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        /// <summary>
        /// Is called after passing the WhenPart (before the When) to check if the rule is applicable.
        /// </summary>
        /// <returns></returns>
        public override bool When()
        {
            if (!base.When()) // WhenPart not successful
                return false;

            // Restricted to configurations that contain an S7-1500 device.
            return IterateDevices(d => DeviceTypes.Controller.S1500 == d.DeviceTypeId);
        }

        /// <summary>
        /// Is called when passing of the WhenPart and When. Implement your modifications here.
        /// </summary>
        public override void Then()
        {
            // Then-Part of the super class
            base.Then();

            // The passed fact is one of the preconditions of AllAutoRulesCompletedRule.
            FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }
    }
}
