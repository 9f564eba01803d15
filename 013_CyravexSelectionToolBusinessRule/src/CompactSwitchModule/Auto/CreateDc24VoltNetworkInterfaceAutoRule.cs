/*
 * Adapts the shared network-interface auto rule to CompactSwitchModule devices. The three
 * overrides classify every such device as one without racks, never with normal or switch racks.
 * When narrows the devices by type id, and Then marks the rule done for AllAutoRulesCompletedRule
 * to check.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.CompactSwitchModule.Auto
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
            // When returns true on every path and ignores the IterateDevices result, so a failing
            // base.When or a lack of matching devices does not block this rule.
            if (base.When())
            {
                IterateDevices(device => device.DeviceTypeId == "CompactSwitchModule");
            }

            return true;
        }
        #endregion
    }
}
