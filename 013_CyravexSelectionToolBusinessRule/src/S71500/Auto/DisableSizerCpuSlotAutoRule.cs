/*
 * Disables the CPU slot of S7_1500 devices through the shared base logic, then marks the rule
 * done; it fires only when the base condition holds and an S7_1500 device is iterated.
 */
using Cyravex.Business.Rules;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S71500.Auto
{
    public class DisableSizerCpuSlotAutoRule : BaseDisableSizerCpuSlotAutoRule
    {
        public override void Then()
        {
            DisableCpuSlot();

            this.MarkAsDone<DisableSizerCpuSlotAutoRule>();
        }

        public override bool When()
        {
            if (!base.When()) return false;
            return (IterateDevices(d => "S7_1500" == d.DeviceTypeId));
        }
    }
}
