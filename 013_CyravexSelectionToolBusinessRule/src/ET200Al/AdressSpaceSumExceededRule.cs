/*
 * Raises an error for an ET200_AL device when its calculated current input address space is larger
 * than its maximum. The check runs only once the device's racks contain at least one module found
 * by the helper for the article groups "Interfacemodule" and "Profinet". There are three early
 * exits before the comparison: no modules plugged, no matching module, or a null calculated value.
 * A violation holds the maximum as an int and retracts the device and its graph.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Graph;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al
{
    public class AdressSpaceSumExceededRule : BaseDeviceRuleEt200Al
    {
        #region Constructor

        public AdressSpaceSumExceededRule()
        {
            RuleType = "Error";
        }

        #endregion

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            // The list is taken once here so the emptiness test does not query the graph again.
            var modulesPluggedInRacks = deviceGraph.GetModulesPluggedInRacks(device).ToList();

            if (!modulesPluggedInRacks.Any())
            {
                return;
            }

            var plugged =
                SolutionProductHelper.GetPluggedModulesInRacksByArticleGroups(device, new List<string> {"Interfacemodule", "Profinet"}, deviceGraph, ProductService, true).ToList();

            // When modules are plugged but none of them falls in the two groups, the limits are
            // never calculated.
            if (!plugged.Any())
            {
                return;
            }

            // This and the next value are computed from the same key, so only the current input
            // is compared with the maximum below.
            var interfaceModuleCurrentInput = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Current", device, deviceGraph);
            if (interfaceModuleCurrentInput.IsNull)
            {
                return;
            }

            var currentInput = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Current", device, deviceGraph);
            if (currentInput.IsNull)
            {
                return;
            }

            var maxAdressSpaceIn = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceIn.Max", device, deviceGraph);
            if (maxAdressSpaceIn.IsNull)
            {
                return;
            }

            // The comparison is strict, so 512 against a maximum of 512 passes and 513 is
            // reported.
            if (currentInput > maxAdressSpaceIn)
            {
                // Here InvolvedObjects carries only the maximum; the current value is not
                // included.
                ConstraintViolations.Add(new RuleConstraintViolation{ Object= device, Rule = this, InvolvedObjects = new object[]{maxAdressSpaceIn.AsInt()}});
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => ("ET200_AL") == d.DeviceTypeId);
        }
    }
}
