/*
 * Reports an error when an ET200_ISP device is installed vertically and its "TemperatureMax"
 * property is above 50. The parsed temperature is passed with the violation, and the device and
 * its graph are then retracted.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    /// <summary>
    ///     PowerSupplyVerticalWrongTempRule.
    /// </summary>
    public class PowerSupplyVerticalWrongTempRule : BaseDeviceRuleEt200Isp
    {
        #region ctors

        public PowerSupplyVerticalWrongTempRule()
        {
            RuleType = "Error";
        }

        #endregion ctors

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }
            int value;
            // A missing or unparseable value leaves value at 0, so such a device is never
            // reported.
            int.TryParse(device.Properties.GetKeyValue("TemperatureMax") as string, out value);
            var installationPos = device.Properties.GetKeyValue("InstallationPosition") as string;
            // The limit is exclusive, and the position must equal "vertical" exactly. For example,
            // "60" with "vertical" is reported with 60, while "50" passes.
            if (50 < value && installationPos == "vertical")
            {
                ConstraintViolations.Add(new RuleConstraintViolation(device, this)
                {
                    InvolvedObjects = new object[]
                    {
                        value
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
