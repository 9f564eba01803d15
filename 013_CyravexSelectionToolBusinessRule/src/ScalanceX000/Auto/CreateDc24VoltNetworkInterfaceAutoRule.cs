/*
 * Applies BaseSwitchDc24VoltNetworkInterfaceAutoRule to ScalanceX000 devices and marks itself done
 * in Then, so AllAutoRulesCompletedRule can pass.
 */
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceX000.Auto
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
            // When returns true in every case, and base.When only decides whether the filter is
            // iterated.
            if (base.When())
            {
                IterateDevices(device => device.DeviceTypeId == "ScalanceX000");
            }

            return true;
        }
    }
}
