/*
 * Narrows the inherited BaseSizerNotChangeableRule to ET200_PRO devices, running its When first
 * and only then iterating the matching devices.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200Pro
{
    public class SizerCpuNotChangeableRule : BaseSizerNotChangeableRule
    {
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
