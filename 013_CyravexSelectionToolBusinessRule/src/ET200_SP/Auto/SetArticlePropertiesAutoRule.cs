/*
 * Runs the shared article-property auto rule for ET200_SP devices, but only after
 * SetDevicePropertiesAutoRule has passed, and then records its own passed fact.
 */
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        /// <summary>
        /// Wird aufgerufen, bevor die Regel ausgeführt wird.
        /// </summary>
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Any() stays false until SetDevicePropertiesAutoRule has inserted its fact, so device
            // properties are always handled before article properties.
            if (!FactLocator.Resolve<IRulePassedFact<SetDevicePropertiesAutoRule>>(this).Any())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }

        public override void Then()
        {
            base.Then();
            this.FactLocator.Insert(new RulePassedFact<SetArticlePropertiesAutoRule>(), this);
        }
    }
}
