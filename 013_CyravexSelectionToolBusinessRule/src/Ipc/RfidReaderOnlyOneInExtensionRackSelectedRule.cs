/*
 * Runs the base RFID one-in-extension-rack check for the two panel IPC types from GetDeviceTypes.
 * When filters devices by that list once the base check passes, and Then delegates to
 * StepThroughDevicesWithExtensionRacks.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class RfidReaderOnlyOneInExtensionRackSelectedRule : BaseRfidReaderOnlyOneInExtensionRackSelectedRule
    {
        public RfidReaderOnlyOneInExtensionRackSelectedRule()
        {
            // The severity is set in the constructor, so every instance reports as Error.
            RuleType = RuleTypes.Error;
        }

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
