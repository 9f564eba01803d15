/*
 * Warning rule for AS-Interface accessories devices. When limits the selection to devices whose
 * DeviceTypeId is "AsInterfaceAccessories". OnDeviceSelected adds a RuleConstraintViolation on a
 * device when its graph has no Article children.
 */
namespace Cyravex.SelectionTool.Business.Rules.AsInterfaceAccessories
{
    using System.Linq;
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Business.SelectionTool.Model;

    public class NoArticleRule : PureBaseDeviceRule
    {
        public NoArticleRule()
            : base()
        {
            this.RuleType = RuleTypes.Warning;
        }

        #region Methods

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);
            if(device == null)
            {
                return;
            }

            var articles = deviceGraph.GetChildren<Article>(device);

            // A single Article child is enough to pass. For a device with zero articles, the
            // violation below is recorded against the device itself.
            if(articles.Any() == true)
            {
                return;
            }

            this.ConstraintViolations.Add(new RuleConstraintViolation {Object = device, Rule = this});
        }

        public override bool When()
        {
            if(base.When() == false)
            {
                return false;
            }

            return this.IterateDevices((d) => "AsInterfaceAccessories" == d.DeviceTypeId);
        }

        #endregion
    }
}
