/*
 * Adds Info violations for modules in the ClockSynchronousOnlyIm article group plugged into an
 * ET200_SP device, but only when that device also has a Cpu module in its racks. Nothing is
 * retracted, so the device stays available to other rules.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class ClockSynchronousOnlyImRule : BaseDeviceRuleEt200Sp
    {
        public ClockSynchronousOnlyImRule()
        {
            RuleType = "Info";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            var cpus = device.GetPluggedModulesInRacksByArticleGroup("Cpu", deviceGraph, ProductService);

            // Without a Cpu module, clock-synchronous modules are not reported at all.
            if (!cpus.Any())
            {
                return;
            }

            var devicesWithClockSyncModules = device.GetPluggedModulesInRacksByArticleGroup("ClockSynchronousOnlyIm", deviceGraph, ProductService);

            // Each matching module gets its own violation and is named as the involved object, so
            // two such modules yield two entries.
            foreach (var devicesWithClockSyncModule in devicesWithClockSyncModules)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { devicesWithClockSyncModule }
                });
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
