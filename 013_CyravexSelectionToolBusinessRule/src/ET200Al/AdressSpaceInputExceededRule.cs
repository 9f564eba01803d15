/*
 * Reports an error when an ET200_AL device's calculated current input address space is larger than
 * its calculated maximum, but only if a module in one of its racks belongs to the
 * "Interfacemodule" article group. Both limits come from the ET200_AL calculation service of the
 * base class. If either value is null, or no modules are plugged, nothing is reported. A violation
 * carries the maximum as an int and retracts the device and its graph through FactLocator.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Graph;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al
{
    public class AdressSpaceInputExceededRule : BaseDeviceRuleEt200Al
    {
        public AdressSpaceInputExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var containsInterfaceModule = false;
            var device = GetDevice(deviceGraph);

            // A device with no modules in its racks is skipped before any limit is calculated.
            if (!deviceGraph.GetModulesPluggedInRacks(device).Any())
            {
                return;
            }

            foreach (var module in deviceGraph.GetModulesPluggedInRacks(device))
            {
                // Once the flag is set, the short-circuit skips the group lookup for the remaining
                // modules.
                if (!containsInterfaceModule && ProductService.IsMemberOfArticleGroup(module.Mlfb, "Interfacemodule"))
                {
                    containsInterfaceModule = true;
                }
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

            // Both conditions must hold: current 300 over max 256 with an interface module plugged
            // is reported, but the same numbers without one are not.
            if (currentInput > maxAdressSpaceIn && containsInterfaceModule)
            {
                ConstraintViolations.Add(new RuleConstraintViolation{ Object = device, Rule = this, InvolvedObjects = new object[]{maxAdressSpaceIn.AsInt()}});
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
