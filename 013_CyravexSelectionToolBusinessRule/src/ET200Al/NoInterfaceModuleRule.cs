/*
 * Adds a warning, without retracting anything, when no module in the ET200_AL device's racks
 * belongs to the "Interfacemodule" article group.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al
{
    public class NoInterfaceModuleRule : BaseDeviceRuleEt200Al
    {
        public NoInterfaceModuleRule()
        {
            RuleType = "Warning";
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            if (null == device)
            {
                return;
            }

            var pluggedInterfaceModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService);

            // A null result from the helper is treated the same as an empty one.
            if (pluggedInterfaceModules == null || !pluggedInterfaceModules.Any())
            {
                ConstraintViolations.Add(new RuleConstraintViolation{ Object = device, Rule = this });
                return;
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => ("ET200_AL") == d.DeviceTypeId);
        }
    }
}
