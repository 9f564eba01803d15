using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    /// <summary>
    /// Rule tells the user, that modules can not be gone into auto-fill mode, because there are still unplugged Modules
    /// </summary>
    public class UnpluggedModulesInDeviceRule : BaseUnpluggedModulesInDeviceRule
    {
        public UnpluggedModulesInDeviceRule()
        {
            RuleType = "Warning";
        }

        /// <summary>
        /// Only the device-type filter is added here; the check itself lives in the base class.
        /// </summary>
        public override bool When()
        {
            if (!base.When()) 
                return false;

            return IterateDevices(d => "S7_1500" == d.DeviceTypeId);
        }
    }
}
