/*
 * Adds an informational, acknowledgeable notice for an S7_1500 device whose TemperatureMax
 * property is above 50. The property is read as a string and parsed to an integer, and a missing
 * or empty value produces no notice.
 */
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    public class HighTemperatureNoDisplayRule : BaseDeviceRuleS71500, IAcknowledgebalRule
    {
        public HighTemperatureNoDisplayRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            int? temperatureMax = null;

            string temperatureMaxString = device.Properties.GetKeyValue("TemperatureMax") as string;
            if (!string.IsNullOrEmpty(temperatureMaxString))
            {
                // int.Parse throws on text that is not a plain integer, such as a decimal value.
                temperatureMax = int.Parse(temperatureMaxString);
            }

            if (temperatureMax.HasValue)
            {
                // Strictly greater: 50 gives no notice, 51 does.
                if (temperatureMax > 50)
                {
                    ConstraintViolations.Add(new RuleConstraintViolation(device, this));
                }
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return (IterateDevices(d => "S7_1500" == d.DeviceTypeId));
        }
    }
}
