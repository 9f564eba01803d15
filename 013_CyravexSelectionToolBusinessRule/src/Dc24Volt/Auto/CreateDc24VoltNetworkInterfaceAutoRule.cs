/*
 * Decides which device type ids the inherited 24 V DC network-interface rule works on, by sorting
 * them into a with-racks group and a without-racks group that the base class queries through the
 * overrides below. When stays false until SetMandatoryInfeedAutoRule is done, then limits device
 * iteration to ids in either group. Then runs the base work and marks this rule done, which later
 * rules in the chain can check.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Collections;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Dc24Volt.Auto
{
    public class CreateDc24VoltNetworkInterfaceAutoRule : BaseCreateDc24VoltNetworkInterfaceAutoRule
    {
        /// <summary>
        /// Lazily yields every other-device id, every panel id, then three literal ids; Im174 and
        /// Y_LINK are removed from the IO-system list in the with-racks group, so they are not
        /// taken from there as well.
        /// </summary>
        private static IEnumerable<string> DeviceTypesWithoutRacks
        {
            get
            {
                foreach (var device in DeviceTypes.OtherDevices.All)
                {
                    yield return device;
                }

                foreach (string device in DeviceTypes.Panel.GetAllPanels())
                {
                    yield return device;
                }
                yield return "IWLAN";
                yield return "Im174";
                yield return "Y_LINK";
            }
        }

        private static IEnumerable<string> DeviceTypesWithRacks
        {
            get
            {
                // S7_1500 is dropped from the controller ids, so this group does not supply it.
                foreach (var device in DeviceTypes.Controller.All.Except(EnumerableExtensions.Yield("S7_1500")))
                {
                    yield return device;
                }

                foreach (var device in DeviceTypes.IoSystems.All.Except(new[] { "Im174", "Y_LINK" }))
                {
                    yield return device;
                }
                yield return "MS_M200D";
            }
        }

        protected override bool IsDeviceWithNormalRacks(ISolutionGraph solutionGraph, Device device)
        {
            return DeviceTypesWithRacks.Contains(device.DeviceTypeId);
        }

        protected override bool IsDeviceWithoutRacks(ISolutionGraph solutionGraph, Device device)
        {
            return DeviceTypesWithoutRacks.Contains(device.DeviceTypeId);
        }

        /// <summary>
        /// Always false, so no device is classed as having switch racks.
        /// </summary>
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
            if (!IsDone<SetMandatoryInfeedAutoRule>())
            {
                return false;
            }

            // Both groups are lazy iterators, so each Contains call in the filter re-runs them
            // from the start.
            var deviceTypes = DeviceTypesWithRacks.Concat(DeviceTypesWithoutRacks);

            if (base.When())
            {
                IterateDevices(d => deviceTypes.Contains(d.DeviceTypeId));
            }

            // Returns true even when base.When fails; in that case only the device iteration is
            // skipped.
            return true;
        }
    }
}
