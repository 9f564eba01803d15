/*
 * Applies the inherited DC 24 V network-interface handling only to network-security devices,
 * running IterateDevices inside When. Then marks the rule done.
 */
using Cyravex.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using Cyravex.Rule.Fact;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.NetworkSecurity.Auto
{
    /// <summary>
    /// Rule to create a dc 24 volt network interface to solutionGraph
    /// </summary>
    public class CreateDc24VoltNetworkInterfaceAutoRule : BaseSwitchDc24VoltNetworkInterfaceAutoRule
    {
        public override void Then()
        {
            base.Then();
            MarkAsDone<CreateDc24VoltNetworkInterfaceAutoRule>();
        }

        public override bool When()
        {
            // The iteration runs only if the base check passes. Its result is not used, and When
            // returns true in either case.
            if (base.When())
                IterateDevices(device => device.DeviceTypeId == DeviceTypeIds.NetworkSecurity);

            return true;
        }
    }
}
