/*
 * Applies the base unplugged-modules check as a warning, limited to SIPLUS_HCS4300 devices.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SIPLUS_HCS4300
{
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

            // The device filter is applied after the base conditions, and only devices whose
            // DeviceTypeId exactly equals "SIPLUS_HCS4300" take part.
            return IterateDevices(d => "SIPLUS_HCS4300" == d.DeviceTypeId);
        }
    }
}
