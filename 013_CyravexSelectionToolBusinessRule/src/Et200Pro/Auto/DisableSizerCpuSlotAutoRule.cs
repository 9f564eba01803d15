/*
 * Auto rule that applies to ET200_PRO devices. When the base conditions hold and IterateDevices
 * matches a device with that type id, Then disables the CPU slot through the inherited
 * DisableCpuSlot and then calls MarkAsDone for this rule type.
 */
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro.Auto
{
    public class DisableSizerCpuSlotAutoRule : BaseDisableSizerCpuSlotAutoRule
    {
        public override void Then()
        {
            DisableCpuSlot();
            MarkAsDone<DisableSizerCpuSlotAutoRule>();
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_PRO" == d.DeviceTypeId);
        }
    }
}
