/*
 * Raises an error for an ET200_MP device when its calculated output address space exceeds the
 * calculated maximum while an interface module is present. OnDeviceSelected checks for such a
 * module and then parses the "Limits.AdressSpaceOut" current and max values as integers. It
 * reports a violation carrying the maximum and then retracts the device and its graph.
 */
using System;
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    /// <summary>
    /// Prüft, ob der Adressraum der Ausgabe (China-Version: 244 Byte, Global: 128) überschritten wird.
    /// </summary>
    /// <seealso cref="BaseDeviceRuleEt200Mp" />
    public class AdressSpaceOutputExceededRule : BaseDeviceRuleEt200Mp
    {
        public AdressSpaceOutputExceededRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Unlike the input rule, this looks at GetModules(device) rather than only modules plugged
        /// in racks, and stops at the first match.
        /// </summary>
        private bool IsInterfaceModulePlugged(ISolutionGraph deviceGraph, Device device)
        {
            return deviceGraph.GetModules(device).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule"));
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            bool hasInterfaceModulePlugged = IsInterfaceModulePlugged(deviceGraph, device);

            int outputCurrent;
            // A value that does not parse as an int with the invariant culture ends the check
            // without a violation.
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Current", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out outputCurrent))
            {
                return;
            }

            int outputMax;
            if (!int.TryParse(CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Max", device, deviceGraph).ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out outputMax))
            {
                return;
            }

            // Example: current 140 with max 128 and an interface module present raises the error;
            // equal values do not.
            if (hasInterfaceModulePlugged && outputCurrent > outputMax)
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { outputMax } });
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
