/*
 * Reports an "OtherDevice" that currently acts as IO controller for some device although the
 * helper says it cannot be one. Then needs the solution graph, gathers the devices reachable from
 * the resolved facts, pairs each with its current IO controller and searches for a forbidden
 * controller. On the first hit it adds one violation and retracts every fact gathered in _facts.
 * The pass fact is inserted whether or not a violation was found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Rule;
using Cyravex.Rule.Fact;

namespace Cyravex.SelectionTool.Business.Rules.Networks.IoController
{
    public class OtherDeviceCanBeIoControllerRule : BaseRule
    {
        /// <summary>
        /// Collects the resolved devices, networks and interfaces so they can all be retracted
        /// after a violation; GetDevices adds to it on every call.
        /// </summary>
        private readonly List<Identifiable> _facts = new List<Identifiable>();

        public OtherDeviceCanBeIoControllerRule()
        {
            RuleType = "Error";
        }

        private void CheckIoController(ISolutionGraph solutionGraph)
        {
            var devices = GetDevices(solutionGraph).ToList();

            // Each tuple holds the device's current IO controller first and the device second.
            var ioControllerDevices = devices.Select(
                device => new Tuple<Device, Device>(IoControllerHelper.GetCurrentIoController(solutionGraph, ProductService, device), device)).ToList();
            // Tuple equality compares both items, so only identical controller and device pairs
            // merge; pairs with no controller are then dropped.
            ioControllerDevices = ioControllerDevices.Distinct().Where(tuple => tuple.Item1 != null).ToList();

            var otherDevices = devices.Where(device => device.DeviceTypeId == "OtherDevice").ToList();
            // Only OtherDevice entries that the helper rejects as controllers are tested against
            // the pairs.
            foreach (var otherDevice in otherDevices.Where(otherDevice => !IoControllerHelper.CanDeviceBeIoController(solutionGraph, ProductService, otherDevice)))
            {
                foreach (var ioControllerDevice in ioControllerDevices)
                {
                    if (otherDevice == ioControllerDevice.Item1)
                    {
                        // The violation names the offending device and the device it controls.
                        ConstraintViolations.Add(new RuleConstraintViolation
                        {
                            Object = otherDevice,
                            Rule = this,
                            InvolvedObjects = new object[]
                                {
                                    otherDevice.Name,
                                    ioControllerDevice.Item2.Name
                                }
                        });

                        foreach (var fact in _facts)
                        {
                            FactLocator.Retract(fact);
                        }

                        // Returning here limits each run to one violation, even if several pairs
                        // match.
                        return;
                    }
                }
            }
        }

        private IEnumerable<Device> GetDevices(ISolutionGraph solutionGraph)
        {
            var devices = FactLocator.Resolve<Device>(this).Distinct().ToList();
            var networks = FactLocator.Resolve<Network>(this).Distinct().ToList();
            var networkInterfaces = FactLocator.Resolve<NetworkInterface>(this).Distinct().ToList();

            _facts.AddRange(devices);
            _facts.AddRange(networks);
            _facts.AddRange(networkInterfaces);

            // Each interface is mapped to its network; interfaces without one give null and are
            // removed on the next line.
            networks.AddRange(networkInterfaces.Select(ni => NetworkHelper.GetNetwork(solutionGraph, ni)));
            networks = networks.Where(network => network != null).Distinct().ToList();

            // Example: a resolved device C and an interface on network N linking A and B give the
            // devices C, A and B.
            devices.AddRange(networks.SelectMany(network => NetworkHelper.GetConnectedDevices(solutionGraph, network)));
            devices = devices.Where(device => device != null).Distinct().ToList();

            return devices;
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                throw new RuleException(this, "missing solution graph");
            }

            CheckIoController(solutionGraph);

            // Inserted even after a violation, since CheckIoController only returns.
            FactLocator.Insert(new RulePassedFact<OtherDeviceCanBeIoControllerRule>(), this);
        }

        public override bool When()
        {
            if (!base.When())
            {
                return false;
            }

            // No condition beyond the base check: all filtering happens in Then.
            return true;
        }
    }
}
