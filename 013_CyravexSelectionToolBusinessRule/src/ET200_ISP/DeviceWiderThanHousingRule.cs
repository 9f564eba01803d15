/*
 * Reports an error for an ET200_ISP device whose first rack is wider than its housing accessory.
 * When() limits iteration to ET200_ISP devices. For each device graph, OnDeviceSelected finds the
 * first accessory in the "Housing" article group and the first rack, then compares their "Width"
 * properties. A device with no accessories, no housing or no rack is skipped without a message. A
 * housing or rack without a width throws RuleException.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;

    public class DeviceWiderThanHousingRule : BaseDeviceRuleEt200Isp
    {
        #region Constructors

        public DeviceWiderThanHousingRule()
        {
            this.RuleType = "Error";
        }

        #endregion

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);

            if (device == null)
            {
                return;
            }

            var accessories = DeviceHelper.GetArticles<Accessory>(deviceGraph, device);

            if (accessories == null || !accessories.Any())
            {
                return;
            }

            // Only the first accessory in the "Housing" group is used; any further housings are
            // ignored.
            var housing = accessories.FirstOrDefault(article => this.ProductService.IsMemberOfArticleGroup(article.Mlfb, "Housing"));

            if (housing == null)
            {
                return;
            }

            var rack = DeviceHelper.GetRacks(deviceGraph, device).FirstOrDefault();
            if (rack == null)
            {
                return;
            }

            var supposedWidth = this.ProductService.GetArticlePropertyValue(housing.Mlfb, "Width");
            if (supposedWidth.IsNull)
            {
                throw new RuleException(this, "housing article has no width value.");
            }

            var effectiveWidth = this.ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");
            if (effectiveWidth.IsNull)
            {
                throw new RuleException(this, "rack has no width value.");
            }

            // Strictly greater: a 500 rack in a 400 housing is a violation, while equal widths
            // pass. After recording the violation, the device and its graph are retracted from the
            // facts.
            if (effectiveWidth > supposedWidth)
            {
                this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                this.FactLocator.Retract(device);
                this.FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return this.IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }

        #endregion
    }
}
