/*
 * Specialises the DC 24 V network interface creation for switch devices. Normal racks never apply.
 * A device counts as having switch racks when the rack query with true returns any rack, and
 * otherwise as having no racks.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Rules.Base
{
    public abstract class BaseSwitchDc24VoltNetworkInterfaceAutoRule : BaseCreateDc24VoltNetworkInterfaceAutoRule
    {
        protected override bool IsDeviceWithNormalRacks(ISolutionGraph solutionGraph, Device device)
        {
            return false;
        }

        protected override bool IsDeviceWithoutRacks(ISolutionGraph solutionGraph, Device device)
        {
            // The two checks are exact opposites, so each device falls into exactly one of the two
            // cases.
            return !IsDeviceWithSwitchRacks(solutionGraph, device);
        }

        protected override bool IsDeviceWithSwitchRacks(ISolutionGraph solutionGraph, Device device)
        {
            return DeviceHelper.GetRacks(solutionGraph, device, true).Any();
        }
    }
}
