/*
 * Applies the shared RFID wrong-slot check to the two panel IPC types listed by GetDeviceTypes.
 * When filters devices by that list, OnDeviceSelected records each device graph it receives as a
 * when-result, and Then hands the work to the base StepThroughDevicesWithExtensionRacks.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class RfidReaderInWrongSlotRule : BaseRfidReaderInWrongSlotRule
    {
        protected override IEnumerable<string> GetDeviceTypes()
        {
            yield return DeviceTypes.Ipc.PanelIpc477DPro;
            yield return DeviceTypes.Ipc.IndustrialFlatPanelWide;
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Editing GetDeviceTypes changes this filter too, because the list is enumerated again
            // for each device.
            return IterateDevices(d => GetDeviceTypes().Contains(d.DeviceTypeId));
        }

        public override void Then()
        {
            StepThroughDevicesWithExtensionRacks();
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            WhenResults.Add(new RuleConstraint(deviceGraph, this));
        }
    }
}
