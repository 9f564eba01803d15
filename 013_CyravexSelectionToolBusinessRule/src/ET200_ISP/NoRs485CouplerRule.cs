/*
 * Adds an informational violation when none of an ET200_ISP device's accessories belongs to
 * article group "Rs485Coupler". The class also implements IAcknowledgebalRule, and the violation
 * is added without retracting the device or its graph.
 */
using System.Linq;
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     NoRs485CouplerRule.
    /// </summary>
    public class NoRs485CouplerRule : BaseDeviceRuleEt200Isp, IAcknowledgebalRule
    {
        #region ctors

        public NoRs485CouplerRule()
        {
            RuleType = "Info";
        }

        #endregion ctors

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            // A single coupler among the accessories is enough to end the check without a
            // violation.
            if (
                DeviceHelper.GetArticles<Accessory>(deviceGraph, device, false)
                    .Any(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Rs485Coupler")))
            {
                return;
            }
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this
            });
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
