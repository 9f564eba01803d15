/*
 * Raises an error when an ET200_SP device's calculated module width, from the key
 * "Limits.DeviceDimensionModules.Width", exceeds 1 m. The violation reports the overshoot and the
 * limit in millimetres. The device and graph facts are then retracted.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class MaxLength1mRule : BaseDeviceRuleEt200Sp
    {
        public MaxLength1mRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            // Built fresh on each call and converted to millimetres only for the violation
            // payload.
            ValueWithUnit maxWidth = 1.As(Unit.Meter);
            Device device = GetDevice(deviceGraph);
            var dimensionValue = CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, deviceGraph);
            // Worked example: a width of 1.12 m gives involved objects 120.0 and 1000.0. Exactly 1
            // m does not exceed the limit and passes.
            if (dimensionValue > maxWidth)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] {
                        (dimensionValue - maxWidth).AsUnit(Unit.MilliMeter).AsDouble(),
                        maxWidth.AsUnit(Unit.MilliMeter).AsDouble()
                    }
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
