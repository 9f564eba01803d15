/*
 * Applies the inherited base check only to devices whose DeviceTypeId is "S7_400".
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.S7_400
{
    public class SiplusRicWithCpuAndMemoryCardSelectedRule : BaseSiplusRicWithCpuAndMemoryCardSelectedRule
    {
        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_400" == d.DeviceTypeId);
        }

    }
}
