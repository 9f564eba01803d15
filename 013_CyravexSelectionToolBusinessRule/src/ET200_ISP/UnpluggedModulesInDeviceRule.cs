/*
 * Applies the shared unplugged-modules check as a warning, limited to ET200_ISP devices.
 */
namespace Cyravex.SelectionTool.Business.Rules.ET200_ISP
{
    using Cyravex.Rule;
    using Cyravex.SelectionTool.Business.Rules.Base;

    public class UnpluggedModulesInDeviceRule : BaseUnpluggedModulesInDeviceRule
    {
        #region Constructors

        public UnpluggedModulesInDeviceRule()
        {
            this.RuleType = "Warning";
        }

        #endregion

        #region Methods

        public override bool When()
        {
            // The ET200_ISP filter is applied only after base.When() succeeds.
            return base.When() && this.IterateDevices(d => "ET200_ISP" == d.DeviceTypeId);
        }

        #endregion
    }
}
