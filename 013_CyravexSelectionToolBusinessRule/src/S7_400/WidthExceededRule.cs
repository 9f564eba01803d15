/*
 * Error rule that compares the computed module width of an S7_400 device with its "MaxDeviceWidth"
 * property. When the width is greater, it records the limit and the actual width and retracts the
 * device and graph.
 */
using System;
using System.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class WidthExceededRule : BaseDeviceRuleS7400
    {
        public WidthExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var moduleWidth = CalculationService.CalculateValueWithUnit(@"Limits.DeviceDimensionModules.Width", device, deviceGraph).AsDouble();
            // A missing or non-string property yields null, which disables the check below.
            var oMaxDeviceWidth = device.Properties.GetKeyValue("MaxDeviceWidth") as string;

            if (string.IsNullOrEmpty(oMaxDeviceWidth))
                return;

            // Invariant culture makes "482.5" parse the same on every locale; non-numeric text
            // throws a FormatException.
            var maxDeviceWidth = Convert.ToDouble(oMaxDeviceWidth, CultureInfo.InvariantCulture);

            // A zero or negative limit is treated as no limit.
            if (maxDeviceWidth <= 0)
                return;

            // A width equal to the limit passes.
            if (moduleWidth <= maxDeviceWidth)
                return;

            ConstraintViolations.Add(
                new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { maxDeviceWidth, moduleWidth }
                });

            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }
    }
}
