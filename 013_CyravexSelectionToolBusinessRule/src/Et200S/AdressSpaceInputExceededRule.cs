/*
 * For an ET200_S device whose racks hold a module in the "Interfacemodule" article group, computes
 * the current and maximum input address space with the ET200S calculation service and adds an
 * error violation when current is larger than maximum. If either value cannot be parsed as an
 * integer, the check ends with no violation. On a violation the device and its graph are retracted
 * from the fact store. When narrows the base gate to devices whose DeviceTypeId is "ET200_S".
 */
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class AdressSpaceInputExceededRule : BaseDeviceRuleEt200S
    {
        public AdressSpaceInputExceededRule()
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
            // The calculated value is turned into text with ToString and then parsed under the
            // invariant culture with NumberStyles.Any. Text that does not parse as an integer ends
            // the check here, with no violation.
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out currentAdressSpace))
            {
                return;
            }
            int maxAdressSpace;
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Max", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out maxAdressSpace))
            {
                return;
            }
            // Equal values pass. For example, current 256 against max 256 is fine, while 257
            // against 256 adds a violation that carries both numbers as involved objects.
            if (currentAdressSpace > maxAdressSpace)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                    {
                        Object = device,
                        Rule = this,
                        InvolvedObjects = new object[] { currentAdressSpace, maxAdressSpace }
                    });

                // Once the error is recorded, both the device fact and the graph fact are removed.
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
