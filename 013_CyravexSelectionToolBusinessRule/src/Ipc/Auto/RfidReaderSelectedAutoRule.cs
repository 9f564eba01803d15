/*
 * Limits the base RFID-reader auto rule to the PanelIpc477DPro and IndustrialFlatPanelWide types.
 * When keeps matching devices, OnDeviceSelected stores each device graph as a when-result, and
 * Then hands off to StepThroughDevicesWithExtensionRacks without calling base.Then.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc.Auto
{
    public class RfidReaderSelectedAutoRule : BaseRfidReaderSelectedAutoRule
    {
        protected override IEnumerable<string> GetDeviceTypes()
        {
            yield return "PanelIpc477DPro";
            yield return "IndustrialFlatPanelWide";
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // GetDeviceTypes is enumerated again for every device checked.
            return IterateDevices(d => GetDeviceTypes().Contains(d.DeviceTypeId));
        }

        public override void Then()
        {
            StepThroughDevicesWithExtensionRacks();
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var wr = new RuleConstraint(deviceGraph, this);
            WhenResults.Add(wr);
        }
    }
}
