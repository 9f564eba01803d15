/*
 * Applies BaseSwitchDc24VoltNetworkInterfaceAutoRule to ScalanceXC200 devices and marks itself
 * done in Then, one of the two conditions AllAutoRulesCompletedRule checks.
 */
using Cyravex.Collections.Generic;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Business.Rules.ScalanceXC200.Auto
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
                IterateDevices(device => device.DeviceTypeId == "ScalanceXC200");
            }

            return true;
        }
    }
}
