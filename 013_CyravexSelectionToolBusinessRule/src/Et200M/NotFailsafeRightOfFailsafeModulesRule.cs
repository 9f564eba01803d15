/*
 * Raises an error when a non-failsafe module sits to the right of the rightmost SIL3 module in an
 * ET200_M device whose Failsafe property is "StandardAndFailsafe". The search narrows in steps:
 * modules in the Failsafe group, then those with FailsafeType "Sil3", then the device's first
 * rack. An empty result at any step ends the check.
 */
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using static Cyravex.Business.SelectionTool.Model.Mlfbs.Et200M;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using System.Linq;


namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    public class NotFailsafeRightOfFailsafeModulesRule : BaseDeviceRuleEt200M
    {
        public NotFailsafeRightOfFailsafeModulesRule()
        {
            RuleType = RuleTypes.Error;
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);
            if (null == device)
            {
                return;
            }

            if (!(device.Properties.GetKeyValue("Failsafe") as string == "StandardAndFailsafe"))
            {
                return;
            }
            var allFailsafeModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Failsafe", deviceGraph, ProductService).ToList();
            if (!allFailsafeModules.Any())
            {
                return;
            }
            // Failsafe modules of other types do not move the boundary. Only those with the string
            // "Sil3" set it.
            var allSil3Modules = allFailsafeModules.Where(m => m.Properties.GetKeyValue("FailsafeType") as string == "Sil3").ToList();
            if (!allSil3Modules.Any())
            {
                return;
            }
            // Only the first rack returned by GetRacks is searched for standard modules.
            var rack = deviceGraph.GetRacks(device).FirstOrDefault();
            if (null == rack)
            {
                return;
            }
            // The boundary is the largest slot position. For example, SIL3 modules in positions 4
            // and 6 give 6, so a standard module at position 7 or higher counts.
            int rightMostFsSlot = allSil3Modules.Max(mod => deviceGraph.GetSlot(mod).SlotPositionInRack);
            // A module is standard when its article group names lack "Failsafe". Only the first
            // such module to the right of the boundary is taken.
            var standardModule = RackHelper.GetPluggedModules(deviceGraph, rack).Where(mod => !ProductService.GetArticleGroupNames(mod.Mlfb).Contains("Failsafe")).Where(mod => deviceGraph.GetSlot(mod).SlotPositionInRack > rightMostFsSlot).FirstOrDefault();
            if (null == standardModule)
            {
                return;
            }
            // The offending standard module is passed in InvolvedObjects, and the device and graph
            // are then retracted.
            ConstraintViolations.Add(new RuleConstraintViolation(device, this) { InvolvedObjects = new object[] { standardModule } });
            FactLocator.Retract(device);
            FactLocator.Retract(deviceGraph);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }
            return IterateDevices((d) => "ET200_M" == d.DeviceTypeId);
        }
    }
}
