using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    /// <summary>
    /// Limits emergency stop switches on extension units to two for the two panel PC types; the
    /// check itself is in the base rule.
    /// </summary>
    public class TwoEmergencyStopSwitchProExtensionUnitRule : BaseTwoEmergencyStopSwitchProExtensionUnitRule
    {
        protected override int MaxEmergencyStopSwitchesCount => 2;

        public override bool When()
        {
            if (!base.When()) return false;
            return
                IterateDevices(
                    device =>
                        Model.DeviceTypes.IpcCh.PanelIpc477DPro == device.DeviceTypeId ||
                        Model.DeviceTypes.IpcCh.IndustrialFlatPanelWide == device.DeviceTypeId);
        }
    }
}
