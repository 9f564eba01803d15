
/*
 * Raises the inherited unplugged-module check as a warning, limited to ScalanceXR300 devices on
 * top of the base condition.
 */
namespace Cyravex.SelectionTool.Business.Rules.ScalanceXR300
{
    public class UnpluggedModulesInDeviceRule : Base.BaseUnpluggedModulesInDeviceRule
    {

        public UnpluggedModulesInDeviceRule()
        {
            RuleType = "Warning";
        }

        public override bool When()
        {
            return base.When() && this.IterateDevices(d => "ScalanceXR300" == d.DeviceTypeId);
        }
    }
}
