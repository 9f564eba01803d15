/*
 * Applies the inherited CPU-slot disabling step to devices whose type is ET200_SP, then marks the
 * rule as done.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;
using System.Linq;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP.Auto
{
    public class DisableSizerCpuSlotAutoRule : BaseDisableSizerCpuSlotAutoRule
    {
        // ##################################################
        // ############ Methods from BaseRule ###############
        // ##################################################
        public override void Then()
        {
            DisableCpuSlot();
            // The done mark is recorded only after DisableCpuSlot has returned.
            MarkAsDone<DisableSizerCpuSlotAutoRule>();
        }

        public override bool When()
        {
            if (!base.When()) return false;
            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
