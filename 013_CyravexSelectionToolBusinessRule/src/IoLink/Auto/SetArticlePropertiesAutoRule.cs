/*
 * Applies the inherited article property defaults only to IoLink devices. It then marks itself
 * done, which AllAutoRulesCompletedRule checks.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.IoLink.Auto
{
    public class SetArticlePropertiesAutoRule : BaseSetArticlePropertiesAutoRule
    {
        public override void Then()
        {
            base.Then();
            MarkAsDone<SetArticlePropertiesAutoRule>();
        }

        public override bool When() {
            return base.When() && IterateDevices(d => ("IoLink" == d.DeviceTypeId));
        }
    }
}
