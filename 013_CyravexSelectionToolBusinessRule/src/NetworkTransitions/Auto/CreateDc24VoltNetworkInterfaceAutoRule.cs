/*
 * Runs the base DC 24 V interface creation for network transition devices, and reports every
 * device as one with normal racks, never as rackless or with switch racks. When returns true even
 * if the base check fails. Then marks the rule done, which ConnectPowerSupplyWithNetworkAutoRule
 * and AllAutoRulesCompletedRule wait for.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.NetworkTransitions.Auto
{
    public class CreateDc24VoltNetworkInterfaceAutoRule : BaseCreateDc24VoltNetworkInterfaceAutoRule
    {
        protected override bool IsDeviceWithNormalRacks(ISolutionGraph solutionGraph, Device device)
        {
            return true;
        }

        protected override bool IsDeviceWithoutRacks(ISolutionGraph solutionGraph, Device device)
        {
            return false;
        }

        protected override bool IsDeviceWithSwitchRacks(ISolutionGraph solutionGraph, Device device)
        {
            return false;
        }

        public override void Then()
        {
            base.Then();

            MarkAsDone<CreateDc24VoltNetworkInterfaceAutoRule>();
        }

        public override bool When()
        {
            if (base.When())
            {
                IterateDevices(device => device.DeviceTypeId == DeviceTypes.IndustrialCommunication.NetworkTransitions);
            }

            return true;
        }
    }
}
