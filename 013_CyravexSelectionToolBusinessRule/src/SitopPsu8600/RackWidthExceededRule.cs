/*
 * Flags each SitopPsu8600 rack whose catalogued Width is smaller than the width
 * CalculationHelper.CalculateRackWidth computes from the rack's contents. Each offending rack adds
 * its own Error violation. The violation carries a display name, the available width, the needed
 * width and the rack. Nothing is retracted, so every rack of the device is reported.
 */
namespace Cyravex.SelectionTool.Business.Rules.SitopPsu8600 {
    using Cyravex.Rule;
    using System;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.SelectionTool.Business.Rules.Base;

    public class RackWidthExceededRule : BaseDeviceRule {

        public RackWidthExceededRule() {
            this.RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph) {
            var device = this.GetDevice(deviceGraph);

            // A 1-based counter for the fallback name. It advances for every rack, flagged or not,
            // so the third rack is called "Rack 3" even when the first two pass.
            var rackNo = 1;
            foreach (var rack in deviceGraph.GetRacks(device)) {
                var neededWidth = Calculation.CalculationHelper.CalculateRackWidth(rack, device, deviceGraph, this.ProductService);
                var rackWidth = this.ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");
                // A rack whose Width property is missing (IsNull) is never flagged. Example: Width
                // 100 and needed 120 give a violation, while 120 against 120 does not.
                if (!rackWidth.IsNull && rackWidth < neededWidth) {
                    var rackName = string.Format("Rack {0}", rackNo);
                    // A non-empty rack Name replaces the numbered fallback.
                    if (!string.IsNullOrEmpty(rack.Name)) {
                        rackName = rack.Name;
                    }
                    // InvolvedObjects order: display name, Width value, needed width, then the
                    // rack itself.
                    this.ConstraintViolations.Add(new RuleConstraintViolation {
                        Object = device, Rule = this, InvolvedObjects = new object[] { rackName, rackWidth, neededWidth, rack }
                    });
                }
                rackNo++;
            }
        }
        public override bool When() {
            if (!base.When()) {
                return false;
            }
            if (!this.IterateDevices(d => "SitopPsu8600" == d.DeviceTypeId)) {
                return false;
            }
            return true;
        }
    }
}
