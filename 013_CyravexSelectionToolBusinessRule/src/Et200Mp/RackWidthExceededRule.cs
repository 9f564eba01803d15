/*
 * Raises an error for each rack of an ET200_MP device whose usable width is smaller than the width
 * computed for its plugged content. The available width comes from the rack article's
 * "LengthUsable" property, or from "Width" if that is missing. The planned width comes from
 * CalculationHelper.CalculateRackWidth.
 */
using System;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    /// <summary>
    /// Checks whether the racks are wide enough for the configured device.
    /// If not, an error message is issued and the corresponding racks are identified.
    /// </summary>
    /// <seealso cref="BaseDeviceRuleEt200Mp" />
    public class RackWidthExceededRule : BaseDeviceRuleEt200Mp
    {
        public RackWidthExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            // The counter counts racks in enumeration order and rises for every rack, reported or
            // not, so an unnamed third rack is labelled "Rack 3".
            int rackCounter = 1;
            foreach (Rack rack in deviceGraph.GetRacks(device))
            {
                ValueWithUnit plannedWidth = CalculationHelper.CalculateRackWidth(rack, device, deviceGraph, ProductService);
                ValueWithUnit availableWidth = ProductService.GetArticlePropertyValue(rack.Mlfb, "LengthUsable");

                if (availableWidth.IsNull)
                {
                    availableWidth = ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");
                }
                // The planned width is converted to millimetres and rounded to three decimals
                // before comparing, so a difference below that precision does not raise the error.
                if (availableWidth < plannedWidth.AsUnit(Unit.MilliMeter).Round(3))
                {
                    string rackName = "Rack " + rackCounter;
                    if (!string.IsNullOrEmpty(rack.Name))
                        rackName = rack.Name;
                    // The involved objects are the rack label, both widths in millimetres and the
                    // rack itself, in that order.
                    ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this,
                        InvolvedObjects = new object[] { rackName, availableWidth.AsUnit(Unit.MilliMeter), plannedWidth.AsUnit(Unit.MilliMeter), rack } });
                }
                rackCounter++;
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}
