/*
 * Applies the shared unplugged-module check as a Warning, limited to devices whose DeviceTypeId is
 * exactly "ET200_ECO"; all matching logic beyond that filter comes from
 * BaseUnpluggedModulesInDeviceRule.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ET200_ECO
{
    public class UnpluggedModulesInDeviceRule : Base.BaseUnpluggedModulesInDeviceRule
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

            return IterateDevices((d) => "ET200_ECO" == d.DeviceTypeId);
        }
    }
}
