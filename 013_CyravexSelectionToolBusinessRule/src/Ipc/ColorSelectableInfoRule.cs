/*
 * Reuses the colour-selectable info logic of BaseColorSelectableInfoRule but narrows its condition
 * to devices whose type is PanelIpc477DPro or IndustrialFlatPanelWide.
 */
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Ipc
{
    public class ColorSelectableInfoRule : BaseColorSelectableInfoRule
    {
        public override bool When()
        {
            if (!base.When()) return false;
            // The type filter is evaluated only after the base check passes.
            return
                IterateDevices(
                    device =>
                        DeviceTypes.Ipc.PanelIpc477DPro == device.DeviceTypeId || DeviceTypes.Ipc.IndustrialFlatPanelWide == device.DeviceTypeId);
        }
    }
}
