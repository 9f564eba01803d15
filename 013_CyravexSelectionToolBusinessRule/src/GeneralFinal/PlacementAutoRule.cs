/*
 * Collects each selected device together with its graph during When. Then asks the placement
 * service for free positions in the logical, physical and 24 V DC views and writes back only the
 * placements that differ. It removes NetworkingGroupId from all collected devices and replaces the
 * subgraph only of devices whose placement changed. When returns false until
 * ResetDeviceLocationAutoRule is marked done, and it marks this rule done both on a failed base
 * check and after collecting devices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Rule;
using Cyravex.SelectionTool.Business.Rules.Base;
using Cyravex.ServiceLocation;
using Network = Cyravex.Business.SelectionTool.Model.Network;

namespace Cyravex.SelectionTool.Business.Rules.GeneralFinal
{
    public class PlacementAutoRule : BaseDeviceAutoRule
    {
        protected override void OnDeviceSelected(ISolutionGraph deviceGraph)
        {
            var device = GetDevice(deviceGraph);
            if (device == null)
            {
                return;
            }
            // The graph is kept beside the device because Then needs it for ReplaceDeviceSubGraph.
            WhenResults.Add(new RuleConstraint(new Tuple<Device, ISolutionGraph>(device, deviceGraph), this));
        }

        /// <summary>
        /// The selector chooses which placement object of the device is compared and assigned. A
        /// device comes back from this method only if the service returned a position that differs
        /// in X, Y, Visibility or Placement. For example, a device at (10,20) that is returned at
        /// (10,20) with the same visibility and placement is not in the result.
        /// </summary>
        static IEnumerable<Device> SetPlacement(IEnumerable<Device> devices, IEnumerable<string> supportedNetworkTypes, Func<Device,NetworkPlacement> networkPlacementSelector, ImageTypes imageType)
        {
            var placementChangedDevices = new List<Device>();
            foreach (var data in ServiceLocator.Current.GetInstance<INetworkDevicePlacementService>().FindFreeDevicePositions(devices, supportedNetworkTypes, networkPlacementSelector, imageType))
            {
                var device = data.Item1;
                var placement = data.Item2;
                if (networkPlacementSelector(device).X == placement.X
                    && networkPlacementSelector(device).Y == placement.Y
                    && networkPlacementSelector(device).Visibility == placement.Visibility
                    && networkPlacementSelector(device).Placement == placement.Placement)
                {
                    continue;
                }
                networkPlacementSelector(device).X = placement.X;
                networkPlacementSelector(device).Y = placement.Y;
                networkPlacementSelector(device).Visibility = placement.Visibility;
                networkPlacementSelector(device).Placement = placement.Placement;
                placementChangedDevices.Add(device);
            }
            return placementChangedDevices;
        }

        public override void Then()
        {
            base.Then();

            var solutionGraph = FactLocator.ResolveGlobal<ISolutionGraph>();
            if (solutionGraph == null)
            {
                // Then cannot replace subgraphs without the global solution graph, so it throws
                // instead of going on.
                throw new NullReferenceException("solutionGraph");
            }
            var results = GetWhenResultObjects<Tuple<Device, ISolutionGraph>>().ToList();
            var devices = results.Select(tuple => tuple.Item1).ToList();
            var placementChangedDevices = new List<Device>();
            // All three passes use the same device list, and the logical and physical passes both
            // use LogicalPhysicalTypes. A device moved in two views is listed twice here.
            placementChangedDevices.AddRange(SetPlacement(devices, Network.NetworkTypes.LogicalPhysicalTypes, d => d.LogicalNetworkProperties, ImageTypes.LogicalParallel));
            placementChangedDevices.AddRange(SetPlacement(devices, Network.NetworkTypes.LogicalPhysicalTypes, d => d.PhysicalNetworkProperties, ImageTypes.PhysicalParallel));
            placementChangedDevices.AddRange(SetPlacement(devices, Network.NetworkTypes.Dc24VoltTypes, d => d.Dc24VoltProperties, ImageTypes.Dc24VoltParallel));
            foreach (var device in devices)
            {
                // This runs for every collected device, whether its placement changed or not.
                device.RemoveProperty("NetworkingGroupId");
            }
            // A device moved in both the logical and physical views, listed twice, becomes one
            // entry, so its subgraph is replaced once.
            placementChangedDevices = placementChangedDevices.Distinct().ToList();
            foreach (var tuple in results)
            {
                var device = tuple.Item1;
                var deviceGraph = tuple.Item2;
                // Devices with unchanged placement keep their current subgraph.
                if (!placementChangedDevices.Contains(device))
                {
                    continue;
                }
                RuleHelper.ReplaceDeviceSubGraph(deviceGraph, device, this, solutionGraph, FactLocator);
            }
        }

        public override bool When()
        {
            if (!base.When())
            {
                // The rule is marked done even when the base check fails.
                MarkAsDone<PlacementAutoRule>();
                return false;
            }
            // Until the reset rule is done, this returns false without marking itself done.
            if (!IsDone<ResetDeviceLocationAutoRule>())
            {
                return false;
            }
            // The result of IterateDevices is not checked, so When returns true even if no device
            // was collected.
            IterateDevices(d => true);
            MarkAsDone<PlacementAutoRule>();

            return true;
        }
    }
}
