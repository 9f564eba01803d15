/*
 * Warns about modules in an ET200_MP device that are not assigned to a slot. The check itself is
 * inherited from BaseUnpluggedModulesInDeviceRule; this class sets the warning level and narrows
 * When to ET200_MP devices.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Mp
{
    /// Checks whether a device contains unassigned modules.
    /// <seealso cref="BaseUnpluggedModulesInDeviceRule" />
    public class UnpluggedModulesInDeviceRule : BaseUnpluggedModulesInDeviceRule
    {
        public UnpluggedModulesInDeviceRule()
        {
            RuleType = "Warning";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_MP" == d.DeviceTypeId);
        }
    }
}
