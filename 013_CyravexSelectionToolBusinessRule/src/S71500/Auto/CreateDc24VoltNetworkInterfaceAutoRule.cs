/*
 * Specializes the shared 24 V network-interface creation rule for S7_1500 devices by reporting
 * them as devices with normal racks only, never rackless or with switch racks. The rule stays idle
 * until SetMandatoryInfeedAutoRule is marked done. After its action it marks itself done so that
 * other rules can test for it.
 */
using Cyravex.Business.Rules;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500.Auto
{
    public class CreateDc24VoltNetworkInterfaceAutoRule : Base.BaseCreateDc24VoltNetworkInterfaceAutoRule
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

            this.MarkAsDone<CreateDc24VoltNetworkInterfaceAutoRule>();
        }

        public override bool When()
        {
            // This ordering gate keeps the infeed decision ahead of the network interface.
            if (!this.IsDone<SetMandatoryInfeedAutoRule>())
            {
                return false;
            }
            
            if (base.When())
            {
                IterateDevices(d => d.DeviceTypeId == "S7_1500");
            }

            // Returns true once the prerequisite is done, even when base.When() is false and no
            // device is iterated.
            return true;
        }
    }
}
