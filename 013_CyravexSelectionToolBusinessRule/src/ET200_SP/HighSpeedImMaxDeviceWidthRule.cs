/*
 * Raises an error when an ET200_SP device that contains a rack-plugged module from article group
 * "ImHighSpeed" has a calculated module width above 0.5 m. The width comes from CalculationService
 * under the key "Limits.DeviceDimensionModules.Width", evaluated for this device and graph. The
 * violation carries the device name and the limit as a display string. Afterwards the device and
 * graph facts are retracted.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class HighSpeedImMaxDeviceWidthRule : BaseDeviceRuleEt200Sp
    {
        /// <summary>
        /// The test below uses &lt;=, so a width of exactly 0.5 m passes.
        /// </summary>
        private static readonly ValueWithUnit MaxDeviceWidth = ValueWithUnit.Create(0.5, Unit.Meter);

        public HighSpeedImMaxDeviceWidthRule()
        {
            RuleType = "Error";
        }

        private bool CheckModulesForHighSpeedIm(IEnumerable<Module> pluggedModules)
        {
            return pluggedModules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "ImHighSpeed"));
        }

        private bool DeviceContainsHighSpeedIm(Device device, ISolutionGraph deviceGraph)
        {
            var pluggedModules = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
            return CheckModulesForHighSpeedIm(pluggedModules);
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            if (!DeviceContainsHighSpeedIm(device, deviceGraph))
            {
                return;
            }

            // Worked example: a calculated 0.48 m returns here, while 0.52 m falls through to the
            // violation. Devices without a high-speed IM never reach this calculation.
            if (CalculationService.CalculateValueWithUnit(
                    "Limits.DeviceDimensionModules.Width", device, deviceGraph) <= MaxDeviceWidth)
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] { device.Name, MaxDeviceWidth.AsDisplayValue(null, false) }
            });
            // Retracting happens only after a violation. Passing devices keep their facts.
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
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
