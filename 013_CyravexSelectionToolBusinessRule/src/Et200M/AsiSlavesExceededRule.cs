using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Et200M
{
    /// <summary>
    /// Reuses the shared slave-count check, limited to ET200_M devices.
    /// </summary>
    public class AsiSlavesExceededRule : BaseAsiSlavesExceededRule
    {
        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_M" == d.DeviceTypeId);
        }
    }
}
