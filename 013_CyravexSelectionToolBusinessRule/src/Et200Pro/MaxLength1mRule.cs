/*
 * Enforces a maximum module width on ET200PRO devices: 1 m normally, or 1.5 m when any module of
 * the device belongs to the Im150cm article group. The width comes from the
 * "Limits.DeviceDimensionModules.Width" calculation. An excess produces one error violation and
 * retracts the device and its graph.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    ///     Checks the maximum ET200PRO dimension of 1000mm, or 1500mm when an Im150cm module is used.
    /// </summary>
    public class MaxLength1mRule : BaseDeviceRuleEt200Pro
    {
        public MaxLength1mRule()
        {
            RuleType = "Error";
        }

        // target device should be instantiated
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var maxLength = 1.As(Unit.Meter);
            var device = GetDevice(deviceGraph);

            if (DeviceHelper.GetModules(deviceGraph, device, false).Any(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Im150cm")))
            {
                maxLength = 1.5.As(Unit.Meter);
            }

            var length = CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width",
                device, deviceGraph);

            // A width equal to the limit passes; only a strictly greater width is an error.
            if (!(length > maxLength))
            {
                return;
            }

            // The involved objects are the excess and the limit as doubles. For example, a 1.2 m
            // width without an Im150cm module gives an excess of 0.2 m and a limit of 1 m.
            ConstraintViolations.Add(new RuleConstraintViolation()
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] {(length - maxLength).AsDouble(), maxLength.AsDouble() }
            });

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
