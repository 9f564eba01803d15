/*
 * Adds an Info violation, marked with IAcknowledgebalRule, to every SitopPsu8600 device once the
 * auto phase has finished. When needs base.When, then any passed fact of
 * AllAutoRulesCompletedRule, then the device filter. OnDeviceSelected does not inspect modules. It
 * adds one violation per device and leaves the device and its graph in the fact base.
 */
namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600 {
    using System.Linq;
    using Cyravex.Business.Rules;
    using Cyravex.Rule;
    using Cyravex.Rule.Fact;
    using Cyravex.SelectionTool.Business.Rules.Base;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.SelectionTool.Business.Rules.SitopPsu8600.Auto;

    public class NominalCurrentInfoRule : BaseDeviceRule, IAcknowledgebalRule {

        public NominalCurrentInfoRule() {
            this.RuleType = "Info";
        }
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
            if (deviceGraph == null) {
                return;
            }
            var device = this.GetDevice(deviceGraph);
            if (null == device) {
                return;
            }
            // Unlike the Error rules, this one retracts nothing, so later rules still see the
            // device.
            this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
        }
        public override bool When() {
            if (!base.When()) {
                return false;
            }
            if (!this.FactLocator.Resolve<IRulePassedFact<AllAutoRulesCompletedRule>>(this).Any()) {
                return false;
            }
            if (!this.IterateDevices(d => "SitopPsu8600" == d.DeviceTypeId)) {
                return false;
            }
            return true;
        }
    }
}
