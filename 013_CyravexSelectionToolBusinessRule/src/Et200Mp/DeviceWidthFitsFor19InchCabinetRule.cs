namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    using System;
    using System.Globalization;

    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Collections.Generic;
    using Cyravex.Rule;

    /// <summary>
    /// Sums the widths of all modules, checks if the device design fits into the choosen 19 inch rack
    /// </summary>
    public class DeviceWidthFitsFor19InchCabinetRule : BaseDeviceRuleEt200Mp
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceWidthFitsFor19InchCabinetRule"/> class.
        /// </summary>
        public DeviceWidthFitsFor19InchCabinetRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Evaluates the <see cref="Solution" />.
        /// </summary>
        /// <param name="deviceGraph">
        /// The device graph;
        /// </param>
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = this.GetDevice(deviceGraph);

            var insertInto19InchCabinetString = device.Properties.GetKeyValue("InsertInto19InchCabinet") as string;
            var insertInto19InchCabinet = false;

            if (!string.IsNullOrEmpty(insertInto19InchCabinetString))
            {
                // A failed parse leaves the flag false, so text other than true or false skips the
                // check.
                bool.TryParse(insertInto19InchCabinetString, out insertInto19InchCabinet);
            }

            if (!insertInto19InchCabinet)
            {
                return;
            }

            var racks = RuleHelper.GetPossibleRacksForDeviceType(ProductService, new DeviceType(device.DeviceTypeId, new DeviceFamily("IoSystems")), false, true);
            // The maximum width is the entry for this one rack article number within the possible
            // racks.
            var maxWidthRack = racks.GetKeyValue("6ES7590-1AE80-0AA0");

            double widthOfAllModules;
            // The width is parsed with the invariant culture, so a decimal point is expected; an
            // empty or unparsable sum skips the check.
            if (!double.TryParse(CalculationService.CalculateValueWithUnit("Limits.DeviceDimensionModules.Width", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out widthOfAllModules))
            {
                // sum is empty, cant be higher than the max, is ok
                return;
            }

            // A width exactly equal to the maximum passes; only a larger sum is flagged.
            if (widthOfAllModules > maxWidthRack)
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        /// <summary>
        /// Executes the rule. 
        /// </summary>
        /// <returns>True, if the rule is executed successfully, otherwise false.</returns>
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
