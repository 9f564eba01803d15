/*
 * Reports an error when an ET200_M device marked for a 19-inch cabinet is calculated wider than
 * one fixed rack entry taken from the racks possible for its device type. The device width comes
 * from the calculation service under the device-dimension limit key. A missing or unparsable flag,
 * or a null width, skips the check. A violation retracts the device and its graph.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Collections.Generic;
using Cyravex.Business.Rules;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    public class DeviceWidthFitsFor19InchCabinetRule : BaseDeviceRuleEt200M
    {
        public DeviceWidthFitsFor19InchCabinetRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            var placeable19ZollGehäuse = (device.Properties.GetKeyValue("InsertInto19InchCabinet") as string);
            var hasValue = false;

            if (!string.IsNullOrEmpty(placeable19ZollGehäuse))
            {
                // TryParse accepts "true" in any casing. On failure hasValue becomes false, so the
                // rule stays silent.
                bool.TryParse(placeable19ZollGehäuse, out hasValue);
            }

            if (!hasValue)
            {
                return;
            }

            var possibleRacks = RuleHelper.GetPossibleRacksForDeviceType(ProductService, new DeviceType(device.DeviceTypeId, new DeviceFamily("IoSystems")), false, true);
            // This is the width stored under this fixed key in the possible-racks map. The device
            // width is compared against this one value only.
            var largestPossibleRackWidth = possibleRacks.GetKeyValue("6ES7390-1AE80-0AA0");

            var actualLengthDevice = CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, deviceGraph);

            if(actualLengthDevice.IsNull)
            {
                return;
            }

            if (actualLengthDevice.AsDouble() > largestPossibleRackWidth)
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }
}
