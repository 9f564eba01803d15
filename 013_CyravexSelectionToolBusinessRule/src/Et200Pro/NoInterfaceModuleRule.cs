/*
 * Warning rule for ET200_PRO devices that adds a violation on the device when no plugged module of
 * article group Interfacemodule is found in its racks. A null result from the helper is treated
 * the same as an empty one.
 */
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    using Cyravex.Business.SelectionTool.Helper;
    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Rules.Base;

    public class NoInterfaceModuleRule : BaseDeviceRuleEt200Pro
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

            // interface module present?
            var interfaceModules = SolutionProductHelper.GetPluggedModulesInRacksByArticleGroup(device, "Interfacemodule", deviceGraph, ProductService);

            if (interfaceModules == null || !interfaceModules.Any())
            {
                this.ConstraintViolations.Add(new RuleConstraintViolation { Object = device, Rule = this });
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
