/*
 * Reports an error when the computed width of an ET200_ISP device exceeds its "MaxDeviceWidth"
 * property. The width comes from the inherited CalculationService, and the limit is parsed as a
 * double. Both values are passed with the violation before the device and its graph are retracted.
 */
using System;
using System.Globalization;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     WidthExceededRule.
    /// </summary>
    public class WidthExceededRule : BaseDeviceRuleEt200Isp
    {
        #region ctors

        public WidthExceededRule()
        {
            RuleType = "Error";
        }

        #endregion ctors

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var actualWidth = CalculationService.CalculateValueWithUnit("Limits.DeviceDimension.Width", device,
                deviceGraph);
            var maxWidth = device.Properties.GetKeyValue("MaxDeviceWidth") as string;
            // An absent or empty limit skips the check.
            if (string.IsNullOrEmpty(maxWidth))
            {
                return;
            }
            // The limit is parsed with the invariant culture, so "120.5" reads as 120.5 on any
            // machine. A non-numeric string throws FormatException.
            double maxWidthValue = Convert.ToDouble(maxWidth, CultureInfo.InvariantCulture);
            // A limit of 0 or below disables the check. For example, limit 500 and width 520 gives
            // involved objects 500 and 520.
            if (maxWidthValue > 0
                && actualWidth.AsDouble() > maxWidthValue)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[]
                    {
                        maxWidthValue,
                        actualWidth.AsDouble()
                    }
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }
    }
}
