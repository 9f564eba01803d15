/*
 * Checks output address space in the same way as the input check. It runs only for ET200_S devices
 * with an "Interfacemodule" in their racks. It compares the calculated
 * "Limits.AdressSpaceOut.Current" against "Limits.AdressSpaceOut.Max". When the current value is
 * larger, it adds an error violation and retracts the device and its graph. A value that does not
 * parse as an integer ends the check silently.
 */
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class AdressSpaceOutputExceededRule : BaseDeviceRuleEt200S
    {
        public AdressSpaceOutputExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var mods = DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device);
            if (!mods.Any())
            {
                return;
            }
            if (!mods.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule")))
            {
                return;
            }
            int currentAdressSpace;
            // The result is rendered as text and parsed as an integer under the invariant culture.
            // If parsing fails, the rule returns with no violation.
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out currentAdressSpace))
            {
                return;
            }
            int maxAdressSpace;
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Max", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out maxAdressSpace))
            {
                return;
            }
            // Only a strictly larger current value counts. For example, 128 against 128 passes.
            if (currentAdressSpace > maxAdressSpace)
            {
                ConstraintViolations.Add(new RuleConstraintViolation(device, this)
                {
                    InvolvedObjects = new object[] { currentAdressSpace, maxAdressSpace }
                });

                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }   
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
