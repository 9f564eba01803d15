/*
 * Rejects each rack of an S7_1500 device whose calculated width exceeds the usable length stated
 * for the rack article. The limit is taken from LengthUsable, falling back to Width, and racks
 * with neither value are skipped. Every exceeding rack gets its own violation with its name, the
 * limit, the width and the rack, and the device is not retracted.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    public class RackWidthExceededRule : BaseDeviceRuleS71500
    {
        public RackWidthExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            // One-based position used for the fallback name; for example, the third rack is called
            // Rack 3 when it has no name.
            int rackCounter = 1;

            foreach (Rack rack in DeviceHelper.GetRacks(deviceGraph, device, false))
            {
                var rackWidth = CalculationHelper.CalculateRackWidth(rack, device, deviceGraph, ProductService);

                // Both the limit and the width are rounded to five decimals before comparing, so
                // tiny fractional differences do not raise an error.
                var maxLength = ProductService.GetArticlePropertyValue(rack.Mlfb, "LengthUsable");
                if (maxLength.IsNull)
                {
                    maxLength = ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");
                }

                //für die Rundungsfehler bei sehr großen Längenangaben hinter dem Komma
                if (!maxLength.IsNull && maxLength.Round(5) < rackWidth.Round(5))
                {
                    string rackName = "Rack " + rackCounter;
                    if (!string.IsNullOrEmpty(rack.Name))
                    {
                        rackName = rack.Name;
                    }

                    ConstraintViolations.Add(
                        new RuleConstraintViolation
                        {
                            Object = device,
                            Rule = this,
                            InvolvedObjects = new object[] { rackName, maxLength, rackWidth, rack }
                        });
                }

                // Incremented for every rack, including those without a limit or a violation, so
                // the fallback name matches the rack's position.
                rackCounter++;
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_1500" == d.DeviceTypeId);
        }
    }
}
