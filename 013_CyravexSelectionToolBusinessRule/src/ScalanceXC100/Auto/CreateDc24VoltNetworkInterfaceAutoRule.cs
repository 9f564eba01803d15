/*
 * Applies the BaseSwitchDc24VoltNetworkInterfaceAutoRule logic to ScalanceXC100 devices only. Then
 * marks the rule done, which the sibling AllAutoRulesCompletedRule waits for.
 */
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXC100.Auto
{
    public class CreateDc24VoltNetworkInterfaceAutoRule : BaseSwitchDc24VoltNetworkInterfaceAutoRule
    {
        public override void Then()
        {
            base.Then();
            MarkAsDone<CreateDc24VoltNetworkInterfaceAutoRule>();
        }

        public override bool When()
        {
            if (base.When())
            {
                IterateDevices(device => device.DeviceTypeId == "ScalanceXC100");
            }

            // When returns true even if the base check fails, because the IterateDevices result is
            // discarded.
            return true;
        }
    }
}
