/*
 * Applies the emergency-stop-switch check of BaseTwoEmergencyStopSwitchProExtensionUnitRule to
 * PanelIpc477DPro and IndustrialFlatPanelWide devices.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class TwoEmergencyStopSwitchProExtensionUnitRule : BaseTwoEmergencyStopSwitchProExtensionUnitRule
    {
        /// <summary>
        /// Overrides the base rule's emergency stop switch limit with 2 for these device types.
        /// </summary>
        protected override int MaxEmergencyStopSwitchesCount => 2;

        public override bool When()
        {
            if (!base.When()) return false;
            return
                IterateDevices(
                    device =>
                        Cyravex.Business.SelectionTool.Model.DeviceTypes.Ipc.PanelIpc477DPro == device.DeviceTypeId ||
                        Cyravex.Business.SelectionTool.Model.DeviceTypes.Ipc.IndustrialFlatPanelWide == device.DeviceTypeId);
        }
    }
}
