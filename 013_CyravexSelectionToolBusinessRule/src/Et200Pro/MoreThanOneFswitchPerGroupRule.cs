/*
 * Reports an error for an ET200_PRO device when any disconnection group from
 * CalculationServiceEt200Pro.GetDisconnectionGroups holds more than one "Fswitch" module, and then
 * retracts the device and its graph from FactLocator.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class MoreThanOneFswitchPerGroupRule : BaseDeviceRuleEt200Pro
    {
        public MoreThanOneFswitchPerGroupRule() { RuleType = "Error"; }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device) return;

            var disconnectionGroups = CalculationServiceEt200Pro.GetDisconnectionGroups(device, deviceGraph, ProductService);
            // A null or empty group list means there is nothing to check.
            if(disconnectionGroups == null|| !disconnectionGroups.Any()) return;

            // Counting is done per group, so one switch in each of several groups passes; however
            // many groups break the rule, the device gets only a single violation.
            if (
                disconnectionGroups.Select(
                    disconnectingGroup =>
                    disconnectingGroup.Modules.Where(
                        module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "Fswitch")))
                .Any(fSwitchModules => fSwitchModules.Count() > 1))
            { //mehr als ein fswich gefunden
                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
