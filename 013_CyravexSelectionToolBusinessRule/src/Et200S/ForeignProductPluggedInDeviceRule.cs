/*
 * Specializes BaseForeignProductPluggedInDeviceRule as an Info rule. Its When() also needs
 * IterateDevices to succeed for devices whose DeviceTypeId is ET200_S.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.SelectionTool.Business.Rules.Facts;
using Cyravex.Rule;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    public class ForeignProductPluggedInDeviceRule : BaseForeignProductPluggedInDeviceRule
    {
        public ForeignProductPluggedInDeviceRule()
        {
            RuleType = "Info";
        }

        public override bool When()
        {
            if (!base.When())
                return false;
            return IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
