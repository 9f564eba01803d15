/*
 * Raises an error when the calculated module count of an ET200_MP device exceeds its calculated
 * maximum and an interface module is present. A maximum of zero disables the check. On a
 * violation, the device and its graph are retracted from the fact locator.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    /// <summary>
    /// Prüft, wie viele Baugruppe pro Ziel-Baugruppenträger gekommen sind.
    /// </summary>
    /// <seealso cref="BaseDeviceRuleEt200Mp" />
    public class MaxModulesExceededRule : BaseDeviceRuleEt200Mp
    {
        public MaxModulesExceededRule()
        {
            RuleType = "Error";
        }

        private bool IsInterfaceModulePlugged(ISolutionGraph deviceGraph, Device device)
        {
            return deviceGraph.GetModules(device).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule"));
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            // The interface-module test uses GetModules(device), not only modules plugged in
            // racks.
            bool hasInterfaceModulePlugged = IsInterfaceModulePlugged(deviceGraph, device);

            // Both counts stay as unit values; the comparison below uses the ValueWithUnit
            // greater-than operator, not a parsed int.
            var currentCount = CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Current", device, deviceGraph);

            var maxCount = CalculationService.CalculateValueWithUnit("Limits.ModuleCount.Max", device, deviceGraph);

            // If the max module count is 0, than there is no limit
            if (maxCount.NumberValueIsEqual(0))
            {
                return;
            }

            // Example: 13 modules against a maximum of 12 with an interface module give a
            // violation carrying 12 as an int; 12 against 12 does not.
            if (hasInterfaceModulePlugged && currentCount > maxCount)
            {
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { maxCount.AsInt() } });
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
