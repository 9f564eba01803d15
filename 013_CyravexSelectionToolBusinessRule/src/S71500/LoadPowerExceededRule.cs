/*
 * Warns when the calculated current load power of an S7_1500 device exceeds the MaxLoadPower of
 * its first plugged power module. The check is skipped when no module belongs to the Powermodule
 * group or when either value is null. The violation carries the limit as a double, together with
 * the module.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    /// <summary>
    /// rule E-S-003
    /// </summary>
    public class LoadPowerExceededRule : BaseDeviceRuleS71500
    {
        public LoadPowerExceededRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            // Only the first module in the Powermodule group is compared, and any further ones are
            // ignored.
            Module powermodule = deviceGraph.GetModulesPluggedInRacks(device)
                .FirstOrDefault(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Powermodule"));

            if (null == powermodule)
            {
                return;
            }

            // The current value comes from the calculation service under the key
            // Limits.LoadPower.Current for this device and graph.
            ValueWithUnit currentLoadPower = CalculationService.CalculateValueWithUnit("Limits.LoadPower.Current", device, deviceGraph);
            if (currentLoadPower.IsNull)
            {
                return;
            }

            ValueWithUnit maxLoadPower = ProductService.GetArticlePropertyValue(powermodule.Mlfb, "MaxLoadPower");
            if (maxLoadPower.IsNull)
            {
                return;
            }

            // Strict comparison: a load equal to the limit raises no warning.
            if (currentLoadPower > maxLoadPower)
            {
                object[] involvedObjects = new object[] { maxLoadPower.AsDouble(), powermodule };
                var rcv = new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = involvedObjects
                };

                ConstraintViolations.Add(rcv);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return (IterateDevices(d => "S7_1500" == d.DeviceTypeId));
        }
    }
}
