/*
 * Adds a Warning for each software device that has no article attached.
 * DeviceTypes.Software.GetAll() supplies the allowed type IDs. The device's name is passed as the
 * violation's only involved object. Nothing is retracted.
 */
namespace Cyravex.SelectionTool.Business.Rules.Software {
    using System;
    using System.Linq;
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Business.SelectionTool.Model;

    public class NoArticleRule : BaseDeviceRule {
        public NoArticleRule() {
            this.RuleType = "Warning";
        }
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
            var device = this.GetDevice(deviceGraph);
            // Any article of type Article returned for the device suppresses the warning.
            if (deviceGraph.GetArticles<Article>(device).Any()) {
                return;
            }
            this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { device.Name } });
        }
        public override bool When() {
            if (!base.When()) {
                return false;
            }
            if (!this.IterateDevices(d => DeviceTypes.Software.GetAll().Contains(d.DeviceTypeId))) {
                return false;
            }
            return true;
        }
    }
}
