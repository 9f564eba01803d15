/*
 * Reports an error when the calculated output address space of a LOGO8 device is larger than its
 * calculated maximum. The check runs only when at least one module from the Cpu article group is
 * plugged into the device's racks. Both figures come from the LOGO8 calculation service as text
 * and are parsed as integers. If either one fails to parse, the rule stops without reporting. On a
 * violation, only the maximum is passed to the message, and both the device and its graph are
 * retracted.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public class AdressSpaceOutputExceededRule : BaseDeviceRuleS7Logo8
    {
        public AdressSpaceOutputExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            IEnumerable<Module> modulesPluggedInRacks = deviceGraph.GetModulesPluggedInRacks(device);

            if (!modulesPluggedInRacks.Any())
                return;

            if (!modulesPluggedInRacks.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")))
                return;

            int all;
            // The calculated value is converted to a string and parsed with the invariant culture,
            // so the result does not depend on the user's locale. A value that is not an integer
            // makes TryParse return false, and the rule ends silently.
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out all))
                return;

            int max;
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Max", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out max))
                return;

            // The limit is strict: a usage equal to the maximum, for example 16 of 16, passes.
            if (all > max)
            {
                ConstraintViolations.Add(new RuleConstraintViolation(device, this)
                {
                    InvolvedObjects = new object[] { max }
                });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        /// <summary>
        /// base.When runs the shared LOGO8 gate first, so the device filter is only evaluated after
        /// that gate succeeds.
        /// </summary>
        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "LOGO8" == d.DeviceTypeId);                      // Rule is only matching for devices with DeviceTypeId LOGO8
        }
    }
}
