/*
 * Applies the inherited rule only when base.When holds and IterateDevices succeeds with a
 * predicate matching DeviceTypeId "ET200_SP".
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class SiplusRicWithCpuAndMemoryCardSelectedRule : BaseSiplusRicWithCpuAndMemoryCardSelectedRule
    {
        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            return IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
