using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200S
{
    /// <summary>
    /// Reuses the shared base rule, limited to ET200_S devices.
    /// </summary>
    public class SiplusRicWithCpuAndMemoryCardSelectedRule : BaseSiplusRicWithCpuAndMemoryCardSelectedRule
    {
        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_S" == d.DeviceTypeId);
        }
    }
}
