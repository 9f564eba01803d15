/*
 * Narrows the inherited slaves-exceeded rule so it applies only where the base condition holds and
 * IterateDevices accepts a device whose type id is ET200_SP.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ET200_SP
{
    public class AsiSlavesExceededRule : BaseAsiSlavesExceededRule
    {
        public override bool When()
        {
            return base.When() && IterateDevices(d => "ET200_SP" == d.DeviceTypeId);
        }
    }
}
