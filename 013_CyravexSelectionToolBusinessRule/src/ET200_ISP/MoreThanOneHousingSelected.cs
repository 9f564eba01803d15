/*
 * Reports an error when an ET200_ISP device has more than one accessory of article group
 * "Housing". The accessories are fetched through DeviceHelper, filtered by ProductService group
 * membership and counted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     MoreThanOneHousingSelected.
    /// </summary>
    public class MoreThanOneHousingSelected : BaseDeviceRuleEt200Isp
    {
        #region ctors

        public MoreThanOneHousingSelected()
        {
            RuleType = "Error";
        }

        #endregion ctors

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            var accessories = DeviceHelper.GetArticles<Accessory>(deviceGraph, device, false);
            // A null or empty accessory list ends the check without a violation.
            if (accessories == null || !accessories.Any())
            {
                return;
            }
            // One housing passes. Two or more add a single violation and retract the device and
            // its graph.
            if (accessories.Count(article => ProductService.IsMemberOfArticleGroup(article.Mlfb, "Housing")) > 1)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
