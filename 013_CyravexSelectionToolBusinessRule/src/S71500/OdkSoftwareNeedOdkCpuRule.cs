/*
 * Checks each S7_1500 device for engineering-software connections that come from a development-kit
 * device. It requires the device to contain a module from the "CpuOpenDevelopmentKit" article
 * group. OnDeviceSelected combines the two lookups: it adds a violation naming the device when
 * such software is present without that CPU. In every other case it records a conformity.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Rule;

namespace Cyravex.SelectionTool.Business.Rules.S71500
{
    /// <summary>
    ///     Validate that a device with ODK SW also has a ODK CPU inside
    /// </summary>
    public class OdkSoftwareNeedOdkCpuRule : BaseDeviceRuleS71500
    {
        public OdkSoftwareNeedOdkCpuRule()
        {
            RuleType = "Error";
        }

        /// <summary>
        /// Looks at the device's modules and returns true as soon as one is in the
        /// "CpuOpenDevelopmentKit" article group.
        /// </summary>
        private bool ContainsDeviceOdkCpu(ISolutionGraph deviceGraph, Device device)
        {
            if (DeviceHelper.GetModules(deviceGraph, device).Any(mod => ProductService.IsMemberOfArticleGroup(mod.Mlfb, "CpuOpenDevelopmentKit")))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps only connections of type "EngineeringSoftware" from those ConnectionHelper returns
        /// for the device. The result is lazily evaluated and is enumerated once by the check
        /// below.
        /// </summary>
        private IEnumerable<Connection> GetExistingEngineeringSoftwareConnections(Device device)
        {
            return
                ConnectionHelper.GetConnections(SolutionGraph, device,
                    true).Where(conn => conn.ConnectionType == "EngineeringSoftware");
        }

        /// <summary>
        /// The source device of each connection is checked against the three development-kit
        /// device types.
        /// </summary>
        private bool IsAnySourceDeviceOpenDevelopmentKitDevice(
            IEnumerable<Connection> connections)
        {
            // Each connection's source is resolved by id from the SolutionGraph. Any() stops at
            // the first match and returns false for an empty sequence, so a device without
            // engineering-software connections ends up with a conformity.
            return
                connections.Select(connection => SolutionGraph.GetIdentifiable<Device>(connection.Source.Id))
                    .Any(
                        sourceDevice =>
                            sourceDevice.DeviceTypeId == "OpenDevelopmentKit" ||
                            sourceDevice.DeviceTypeId == "OpenDevelopmentKitTarget" ||
                            sourceDevice.DeviceTypeId == "OpenDevelopmentKitTargetBundle");
        }

        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);

            var existingConnections = GetExistingEngineeringSoftwareConnections(device);
            var hasTargetDeviceOdkSoftware = IsAnySourceDeviceOpenDevelopmentKitDevice(existingConnections);
            var deviceHasOdkCpu = ContainsDeviceOdkCpu(deviceGraph, device);
            // A violation needs both conditions. A device with the development-kit CPU but no such
            // software, or with neither, also conforms.
            if (hasTargetDeviceOdkSoftware && !deviceHasOdkCpu)
            {
                ConstraintViolations.Add(new RuleConstraintViolation
                {
                    Object = device,
                    Rule = this,
                    InvolvedObjects = new object[] { device.Name }
                });
            }
            else
            {
                Conformities.Add(new RuleConformity
                {
                    Object = device,
                    Rule = this
                });
            }
        }

        public override bool When()
        {
            return base.When() && IterateDevices(d => "S7_1500" == d.DeviceTypeId);
        }
    }
}
