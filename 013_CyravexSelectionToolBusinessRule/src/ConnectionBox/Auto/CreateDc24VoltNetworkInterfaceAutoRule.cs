/*
 * Adapts the shared network-interface auto rule to ConnectionBox devices. The three overrides
 * classify every such device as one without racks. When narrows the devices by type id, and Then
 * marks the rule done so that AllAutoRulesCompletedRule in this namespace can pass.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.ConnectionBox.Auto
{
    public class CreateDc24VoltNetworkInterfaceAutoRule : BaseCreateDc24VoltNetworkInterfaceAutoRule
    {
        #region Protected Methods

        protected override bool IsDeviceWithNormalRacks(ISolutionGraph solutionGraph, Device device)
        {
            return false;
        }

        protected override bool IsDeviceWithoutRacks(ISolutionGraph solutionGraph, Device device)
        {
            return true;
        }

        protected override bool IsDeviceWithSwitchRacks(ISolutionGraph solutionGraph, Device device)
        {
            return false;
        }
        #endregion

        #region Public Methods
        public override void Then()
        {
            base.Then();

            MarkAsDone<CreateDc24VoltNetworkInterfaceAutoRule>();
        }

        public override bool When()
        {
            // When returns true on every path and discards the IterateDevices result, so neither
            // base.When nor a missing ConnectionBox device blocks this rule.
            if (base.When())
            {
                IterateDevices(device => device.DeviceTypeId == "ConnectionBox");
            }

            return true;
        }
        #endregion
    }
}
