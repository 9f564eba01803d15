/*
 * Flags a device whose feeding IO controller is not failsafe while the device itself is. When
 * looks at a resolved network first and checks each of its connected devices; only if there is no
 * network does it fall back to a resolved device. Every match stores its objects in WhenResults,
 * and Then reads them back to choose what to report and retract. Example: controller "Failsafe"
 * value "Standard", device value "StandardAndFailsafe" gives a match.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Collections.Generic;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;

namespace Cyravex.SelectionTool.Business.Rules.Networks.IoController
{
    public class IoControllerNotFailsafeRule : BaseRule
    {
        public IoControllerNotFailsafeRule()
        {
            RuleType = "Error";
        }

        public override void Then()
        {
            base.Then();
            // Only the network path stores a network, so a null network here means When took the
            // device path.
            var network = GetWhenResultObjects<Network>().FirstOrDefault();
            var device = GetWhenResultObjects<Device>().FirstOrDefault();

            // Both paths of When store the device, so this only fails if Then runs without a
            // successful When.
            if (null == device)
            {
                throw new RuleException(this, "device is null");
            }
            if (null != network)
            {
                ConstraintViolations.Add(new RuleConstraintViolation(network, this)
                {
                    InvolvedObjects = new object[] { device.Name }
                });

                // Retracting the reported object removes it from the facts the rule works on.
                FactLocator.Retract(network);
            }
            else
            {
                ConstraintViolations.Add(new RuleConstraintViolation(device, this)
                {
                    InvolvedObjects = new object[] { device.Name }
                });
                FactLocator.Retract(device);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // Neither check can find controllers or connected devices without the graph, so its
            // absence is an error rather than a non-match.
            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                throw new RuleException(this, "missing solution graph");
            }

            // A resolved network takes priority: if one exists, a resolved device is never checked
            // on its own.
            var network = FactLocator.Resolve<Network>(this).FirstOrDefault();
            if (null != network)
            {
                return CheckNetwork(solutionGraph, network);
            }
            var device = FactLocator.Resolve<Device>(this).FirstOrDefault();
            return null != device && CheckDevice(solutionGraph, device);
        }

        private bool CheckDevice(ISolutionGraph solutionGraph, Device device)
        {
            // A device with no IO controller reached through its connections cannot violate the
            // rule.
            var ioControllerDevice = IoControllerHelper.GetIoControllerFromConnection(solutionGraph, device);
            if (null == ioControllerDevice)
            {
                return false;
            }

            if (IsFailsafe(ioControllerDevice))
            {
                return false;
            }

            if (!IsFailsafe(device))
            {
                return false;
            }

            WhenResults.Add(new RuleConstraint(device, this));
            return true;
        }

        private bool CheckNetwork(ISolutionGraph solutionGraph, Network network)
        {
            var devices = NetworkHelper.GetConnectedDevices(solutionGraph, network);

            // Stops at the first offending device, so at most one network and device pair is
            // recorded.
            foreach (var device in devices)
            {
                var ioControllerDevice = IoControllerHelper.GetIoControllerFromConnection(solutionGraph, device);
                if (null == ioControllerDevice)
                {
                    continue;
                }
                if (IsFailsafe(ioControllerDevice))
                {
                    continue;
                }
                if (!IsFailsafe(device))
                {
                    continue;
                }

                WhenResults.Add(new RuleConstraint(network, this));
                WhenResults.Add(new RuleConstraint(device, this));
                return true;
            }
            return false;
        }

        private static bool IsFailsafe(Device controller)
        {
            // Only the exact string "StandardAndFailsafe" counts; any other string, a non-string
            // value or null reads as not failsafe.
            return "StandardAndFailsafe" == (controller.Properties.GetKeyValue("Failsafe") as string);
        }
    }
}
