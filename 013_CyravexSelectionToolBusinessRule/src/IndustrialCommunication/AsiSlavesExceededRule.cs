/*
 * Restricts the inherited slave-count check to selected devices whose device type id is
 * NetworkTransitions, requiring both the base condition and that type in When.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.IndustrialCommunication
{
    public class AsiSlavesExceededRule : BaseAsiSlavesExceededRule
    {
        public override bool When()
        {
            return base.When() && IterateDevices(d => ("NetworkTransitions" == d.DeviceTypeId));
        }
    }
}
