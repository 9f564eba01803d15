using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.S7_300.Auto
{
    /// <summary>
    /// Regel um Bauteil-Eigenschaften zu ändern
    /// </summary>
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        /// <summary>
        /// When-Part
        /// </summary>
        /// <returns>When-Part-Ergebnis</returns>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return this.IterateDevices(d => "S7_300" == d.DeviceTypeId);
        }

        /// <summary>
        /// Then-Part vor den Bauteiländerungen
        /// </summary>
        public override void Then()
        {
            // first do actions from base rule
            base.Then();

            // add RulePassedFact
            this.FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }
    }
}
