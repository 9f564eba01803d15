/*
 * Applies BaseUnpluggedModulesInDeviceRule to devices whose DeviceTypeId is ScalanceXM400, with
 * RuleType Warning. Devices are iterated only when base.When holds.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXM400
{
    public class UnpluggedModulesInDeviceRule : BaseUnpluggedModulesInDeviceRule
    {
        public UnpluggedModulesInDeviceRule()
        {
            RuleType = "Warning";
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => d.DeviceTypeId == "ScalanceXM400");
        }
    }
}
