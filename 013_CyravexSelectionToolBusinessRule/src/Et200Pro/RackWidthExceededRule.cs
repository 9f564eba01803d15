/*
 * Checks every rack of each ET200_PRO device against the width its modules take. For each rack the
 * needed width comes from the calculation service, and the available width from the rack article's
 * "LengthUsable" value, or its "Width" value when that is null. A rack is reported only when both
 * values exist and the available one is strictly smaller, so equal widths pass.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    /// Reports an error for each rack whose usable length ("LengthUsable", else "Width") is
    /// smaller than the width its modules need.
    /// </summary>
    public class RackWidthExceededRule : BaseDeviceRuleEt200Pro
    {
        public RackWidthExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // Unnamed racks are reported by their 1-based position, e.g. "Rack 2".
            var index = 1;
            foreach (var rack in deviceGraph.GetRacks(device))
            {
                // A null result here skips the rack, so a rack whose module width can't be
                // computed never reports.
                var neededWidth = CalculationService.CalculateModulesWidth(rack, SolutionGraph);
                var width = ProductService.GetArticlePropertyValue(rack.Mlfb, "LengthUsable");
                if (width.IsNull)
                {
                    width = ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");
                }

                if (!width.IsNull && !neededWidth.IsNull && width < neededWidth)
                {
                    var rackName = string.IsNullOrEmpty(rack.Name) ? "Rack " + index : rack.Name;
                    ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { rackName, width, neededWidth }
                    });
                }

                // The counter advances for named racks too, so an unnamed rack that follows one
                // named rack is reported as "Rack 2", not "Rack 1".
                index++;
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
