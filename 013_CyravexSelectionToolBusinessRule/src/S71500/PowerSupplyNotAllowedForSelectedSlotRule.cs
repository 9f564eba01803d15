/*
 * Reports an error when an S7_1500 device has module "6ES7505-0RB00-0AB0" plugged in a rack slot
 * numbered 2 or higher. Slots 0 and 1 are accepted. Only the first offending module is reported,
 * with its slot name, and the device and graph are then retracted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    // ReSharper disable once UnusedMember.Global
    public class PowerSupplyNotAllowedForSelectedSlotRule : BaseDeviceRuleS71500
    {
        public PowerSupplyNotAllowedForSelectedSlotRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
                return;

            var powerSupply =
                DeviceHelper.GetModulesPluggedInRacks(deviceGraph, device).Where(
                    x => x.Mlfb == "6ES7505-0RB00-0AB0").ToList();
            if (!powerSupply.Any())
            {
                return;
            }

            foreach (var psModule in powerSupply)
            {
                // int.Parse needs the slot name to be numeric; a non-numeric name throws
                // FormatException. For example, modules in slots "1" and "3" give one violation,
                // naming slot "3".
                var slot = ArticleHelper.GetSlot(deviceGraph, psModule);
                if (int.Parse(slot.Name) < 2)
                {
                    continue;
                }
                TriggerViolation(psModule, device, slot, deviceGraph);
                // Returning after the first violation means further offending modules on the same
                // device are not reported.
                return;
                
            }
        }
        /// <summary>
        /// The violation's involved objects hold only the slot name; the module parameter is not
        /// used in it.
        /// </summary>
        private void TriggerViolation(Module psModule, Device device, Slot slot, ISolutionGraph graph)
        {
            ConstraintViolations.Add(new RuleConstraintViolation
            {
                Object = device,
                Rule = this,
                InvolvedObjects = new object[] {slot.Name}
            });
            FactLocator.Retract(device);
            FactLocator.Retract(graph);
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_1500" == d.DeviceTypeId);
        }
    }
}
