/*
 * For each ET200_PRO device with a plugged interface module, this rule compares a calculated
 * current address space with its maximum and records a violation that carries both values as
 * integers. After a violation it retracts the device and its graph from the fact locator. The
 * calculation keys are built from Direction, so a subclass that overrides it runs the same check
 * for another direction.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    /// Reports an error when the calculated input address space of an ET200_PRO device is above
    /// its maximum.
    /// </summary>
    public class AdressSpaceInputExceededRule : BaseDeviceRuleEt200Pro
    {
        /// <summary>The calculation key part, "In" or "Out".</summary>
        protected virtual string Direction { get { return "In"; } }

        public AdressSpaceInputExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var pluggedModules = deviceGraph.GetModulesPluggedInRacks(device);
            // Without an interface module the device is not checked.
            if (!pluggedModules.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Interfacemodule")))
            {
                return;
            }

            // With Direction "In" the key is "Limits.AdressSpaceIn.Current".
            ValueWithUnit current = CalculationService.CalculateValueWithUnit("Limits.AdressSpace" + Direction + ".Current", device, deviceGraph);
            ValueWithUnit max = CalculationService.CalculateValueWithUnit("Limits.AdressSpace" + Direction + ".Max", device, deviceGraph);
            // A missing value on either side passes, and so do equal values: current 256 with max
            // 256 passes, 260 is reported.
            if (current.IsNull || max.IsNull || !(current > max))
            {
                return;
            }

            ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { current.AsInt(), max.AsInt() } });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
