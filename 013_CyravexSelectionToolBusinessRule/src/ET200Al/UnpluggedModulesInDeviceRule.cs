/*
 * The check of the base class for unplugged modules, limited to ET200_AL devices and raised as a
 * warning.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200Al
{
    public class UnpluggedModulesInDeviceRule : BaseUnpluggedModulesInDeviceRule
    {
        #region Constructor

        public UnpluggedModulesInDeviceRule()
        {
            RuleType = "Warning";
        }

        #endregion

        #region Overrides

        public override bool When()
        {
            // The device type filter is added on top of the base class condition.
            return base.When() && IterateDevices(d => ("ET200_AL") == d.DeviceTypeId);
        }

        #endregion
    }
}
