/*
 * OnDeviceSelected narrows the device's plugged FrequencyConverter modules to those carrying a
 * BridgePlug accessory, and stops when none remain. It then computes the 400 V load groups through
 * CalculationServiceEt200Pro. For each bridged converter, it looks for a DisconnectionModule in
 * the same load group at a lower SlotPositionInRack. The first such converter yields one
 * violation, retracts the device and its graph from the FactLocator, and ends the method.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Calculation.IoSystems;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    /// <summary>
    /// Error when a frequency converter carries a bridge plug and so shares a 400 V load group
    /// with a disconnection module plugged to its left (as <see cref="RsmAfterAsmRule"/> does for
    /// repair switches).
    /// </summary>
    public class FrequencyConverterBridgedDicsonRule : BaseDeviceRuleEt200Pro
    {
        public FrequencyConverterBridgedDicsonRule()
        {
            RuleType = "Error";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            // A converter counts as bridged when any one of its accessories belongs to the
            // BridgePlug group.
            var frequencyConverters = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "FrequencyConverter", deviceGraph, ProductService)
                .Where(fc => ModuleHelper.GetAccessories(deviceGraph, fc).Any(accessory => ProductService.IsMemberOfArticleGroup(accessory.Mlfb, "BridgePlug")))
                .ToList();
            if (!frequencyConverters.Any())
            {
                return;
            }

            // The load groups are computed once per device, and only after the early return, so
            // devices with no bridged converter skip this calculation.
            var loadGroups = CalculationServiceEt200Pro.GetLoadGroups400V(device, deviceGraph, ProductService).ToList();
            foreach (var frequencyConverter in frequencyConverters)
            {
                // A converter that is in no load group is skipped by the check below.
                var loadGroup = loadGroups.FirstOrDefault(g => g.Modules.Contains(frequencyConverter));
                // For example, a converter at position 5 with a disconnection module at position 2
                // in the same group is reported, but a module at position 7 is not.
                if (null == loadGroup
                    || !loadGroup.Modules.Any(module => ProductService.IsMemberOfArticleGroup(module.Mlfb, "DisconnectionModule")
                                                        && ArticleHelper.GetSlot(deviceGraph, module).SlotPositionInRack < ArticleHelper.GetSlot(deviceGraph, frequencyConverter).SlotPositionInRack))
                {
                    continue;
                }

                ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this, InvolvedObjects = new object[] { frequencyConverter } });
                FactLocator.Retract(device);
                FactLocator.Retract(deviceGraph);
                // Returning here leaves any later bridged converters on this device unreported.
                return;
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
