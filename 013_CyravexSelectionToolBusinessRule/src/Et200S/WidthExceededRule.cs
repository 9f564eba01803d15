/*
 * Reports an error when the calculated module width of an ET200_S device is greater than its
 * MaxDeviceWidth property, and then retracts the device and its graph.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using System;
using System.Globalization;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class WidthExceededRule : BaseDeviceRuleEt200S
    {
        public WidthExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var deviceWidth = CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, deviceGraph).AsDouble();

            var deviceWidthMax = device.Properties.GetKeyValue("MaxDeviceWidth") as string;
            if (string.IsNullOrEmpty(deviceWidthMax))
                return;

            var dwm = Convert.ToDouble(deviceWidthMax, CultureInfo.InvariantCulture);
            // A maximum of zero or below turns the check off. For example, a maximum of 250 and a
            // width of 260 give a violation that carries both values.
            if (dwm > 0 && deviceWidth > dwm)
            {
                ConstraintViolations.Add(new RuleConstraintViolation()
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { dwm, deviceWidth }
                });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }

        }

        public override bool When()
        {
            if (!base.When())
                return false;

            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }


    }
}
