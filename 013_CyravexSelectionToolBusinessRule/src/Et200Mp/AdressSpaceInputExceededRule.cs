/*
 * Raises an error for an ET200_MP device when its calculated input address space is larger than
 * the calculated maximum, but only if an interface module is plugged in one of its racks.
 * OnDeviceSelected first scans the modules plugged in racks for the "Interfacemodule" article
 * group. It then asks the calculation service for the current and maximum values. On a violation
 * it retracts the device and its graph from the fact locator.
 */
using System;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    /// <summary>
    /// Prüft, ob der Adressraum der Eingabe (China-Version: 244 Byte, Global: 128) überschritten wird.
    /// </summary>
    /// <seealso cref="BaseDeviceRuleEt200Mp" />
    public class AdressSpaceInputExceededRule : BaseDeviceRuleEt200Mp
    {
        public AdressSpaceInputExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            bool hasInterfaceModulePlugged = false;
            var device = GetDevice(deviceGraph);

            if (!deviceGraph.GetModulesPluggedInRacks(device).Any())
            {
                // A device with no modules in its racks yields neither a violation nor a
                // calculation call.
                return;
            }

            foreach (var modPluggedInRack in deviceGraph.GetModulesPluggedInRacks(device))
            {
                // Once one interface module is found, this guard skips further article-group
                // lookups, but the loop still visits every module.
                if (!hasInterfaceModulePlugged)
                {
                    //E 50,188 Wenn ein Interfacemodul gesteckt wird, gilt der 128 Byte Limitwert
                    if (ProductService.IsMemberOfArticleGroup(modPluggedInRack.Mlfb, "Interfacemodule"))
                    {
                        hasInterfaceModulePlugged = true;
                    }
                }
            }

            int inputCurrent;
            // Both values are parsed from their string form with the invariant culture; if either
            // fails to parse as an int, the rule returns silently.
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out inputCurrent))
            {
                return;
            }

            int inputMax;
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Max", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out inputMax))
            {
                return;
            }

            // Example: with an interface module plugged, current 130 and max 128 give a violation
            // carrying 128; without an interface module, no values trigger it.
            if (hasInterfaceModulePlugged && inputCurrent > inputMax)
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { inputMax} });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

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
