/*
 * Reports an error for each rack of an ET200_M device whose usable length is below the device
 * width calculated from the limits; the rack's width is used when it has no usable length. Racks
 * with neither property are skipped. No facts are retracted, so several racks can each yield a
 * violation carrying the rack label, its width and the required width.
 */
namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.Rules;
using Cyravex.Rule;
using Cyravex.Units;

public class RackWidthExceededRule : BaseDeviceRuleEt200M
{
    public RackWidthExceededRule()
    {
        RuleType = RuleTypes.Error;
    }

    protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
    {
        var device = GetDevice(deviceGraph);

        var racks = DeviceHelper.GetRacks(deviceGraph, device);

        var fact = FactLocator.ResolveGlobal<ISolutionGraph>();
        // This one-based rack counter is used for the fallback label, so the third unnamed rack is
        // reported as "Rack 3".
        int index = 1;
        foreach (var rack in racks)
        {
            var minWidthFromLimits = CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, fact);
            var width = ProductService.GetArticlePropertyValue(rack.Mlfb, "LengthUsable");

            if (width.IsNull)
            {
                width = ProductService.GetArticlePropertyValue(rack.Mlfb, "Width");
            }

            if (!width.IsNull && width < minWidthFromLimits)
            {
                var rackString = "Rack " + index;
                if (!string.IsNullOrEmpty(rack.Name))
                {
                    rackString = rack.Name;
                }
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { rackString, width, minWidthFromLimits }
                });
            }
            index++;
        }
    }

    public override bool When()
    {
        return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
    }
}
}
