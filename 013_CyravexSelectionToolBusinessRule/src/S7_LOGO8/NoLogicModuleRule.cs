/*
 * Raises a warning when no Cpu-group module is plugged into the racks of a LOGO8 device, meaning
 * the device has no logic module. A null device is skipped. The warning is attached to the device,
 * and nothing is retracted.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S7_LOGO8
{
    public class NoLogicModuleRule : BaseDeviceRuleS7Logo8
    {
        public NoLogicModuleRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            Device device = GetDevice(deviceGraph);

            if (ReferenceEquals(null, device))
                return;

            var logicModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Cpu", deviceGraph, ProductService);   // Module plugged into device that belong to Product group Cpu

            // A null helper result is handled the same way as an empty one, so both cases produce
            // the warning instead of an exception.
            if (logicModules == null || !logicModules.Any())
            {
                // 'No control module' Warning
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                });
            }
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "LOGO8" == d.DeviceTypeId);                      // Rule is only matching for devices with DeviceTypeId LOGO8
        }
    }
}
