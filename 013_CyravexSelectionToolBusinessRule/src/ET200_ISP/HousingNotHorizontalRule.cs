/*
 * Reports an error for an ET200_ISP device that uses a housing and has the installation position
 * "vertical". OnDeviceSelected reads the device's "InstallationPosition" property before anything
 * else, so horizontal devices never reach the accessory lookup. It then looks for an accessory in
 * the "Housing" article group. On a violation the device and its graph are retracted from the
 * facts.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    using System.Linq;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Collections.Generic;
    using Cyravex.Rule;

    /// <summary>
    /// Checks whether the installation position of the device is horizontal, if the device is using a housing.
    /// </summary>
    public class HousingNotHorizontalRule : BaseDeviceRuleEt200Isp
    {
        #region Constructors

        public HousingNotHorizontalRule()
        {
            this.RuleType = "Error";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called when a device has been selected
        /// </summary>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);

            if (device == null)
            {
                return;
            }

            // A missing installation position or "horizontal" ends the check.
            var installationPosition = device.Properties.GetKeyValue("InstallationPosition") as string;
            // The string comparisons are ordinal and case-sensitive, and a non-string property
            // value is also treated as missing.
            if (installationPosition == null || installationPosition == "horizontal")
            {
                return;
            }

            var accessories = DeviceHelper.GetArticles<Accessory>(deviceGraph, device);

            if (accessories == null || !accessories.Any())
            {
                return;
            }

            // The first accessory in the "Housing" group is enough; without one, any position is
            // accepted.
            var housing = accessories.FirstOrDefault(article => this.ProductService.IsMemberOfArticleGroup(article.Mlfb, "Housing"));

            if (housing == null)
            {
                return;
            }

            // Only the exact value "vertical" triggers the error; any other value that is not
            // "horizontal" passes silently.
            if (installationPosition == "vertical")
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
