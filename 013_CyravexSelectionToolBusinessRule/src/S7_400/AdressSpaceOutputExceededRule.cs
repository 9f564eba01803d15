/*
 * Raises an error when an S7-400 device uses more output address space
 * ("Limits.AdressSpaceOut.Current") than its calculated maximum ("Limits.AdressSpaceOut.Max"),
 * both parsed as invariant-culture ints. Unlike the input rule, it does not count CPUs. Any
 * plugged module in the "Cpu" article group is enough, so multi-CPU devices are checked too. A
 * failed parse lets the rule pass. A violation records the maximum and retracts the device and its
 * graph.
 */
using System.Globalization;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class AdressSpaceOutputExceededRule : BaseDeviceRuleS7400
    {
        public AdressSpaceOutputExceededRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {                        
            var device = GetDevice(deviceGraph);
            var pluggedModulesInDevice = deviceGraph.GetModulesPluggedInRacks(device);

            if (!pluggedModulesInDevice.Any())
                return;

            // The rule needs at least one plugged CPU, found by article-group membership of each
            // module's Mlfb.
            if (!pluggedModulesInDevice.Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "Cpu")))
                return;

            var valueCurrent = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Current", device, deviceGraph);

            int input;
            if (!int.TryParse(valueCurrent.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out input))
                return;

            var valueMax = CalculationService.CalculateValueWithUnit("Limits.AdressSpaceOut.Max", device, deviceGraph);

            int max;
            if (!int.TryParse(valueMax.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out max))
                return;

            // The check is strict: current equal to max passes.
            if (input > max)
            {
                ConstraintViolations.Add(new RuleConstraintViolation(device, this){ InvolvedObjects = new object[] { max } }); 
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }

 
    }
}
