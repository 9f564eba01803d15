/*
 * Applies the base RFID slots-already-taken check to the two panel IPC types listed by
 * GetDeviceTypes. When filters devices by that list once the base check passes, and Then delegates
 * to StepThroughDevicesWithExtensionRacks.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class RfidReaderSlotsAlreadyTakenRule : BaseRfidReaderSlotsAlreadyTakenRule
    {
        protected override IEnumerable<string> GetDeviceTypes()
        {
            yield return DeviceTypes.Ipc.PanelIpc477DPro;
            yield return DeviceTypes.Ipc.IndustrialFlatPanelWide;
        }

        public override void Then()
        {
            StepThroughDevicesWithExtensionRacks();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => GetDeviceTypes().Contains(d.DeviceTypeId));
        }
    }
}
