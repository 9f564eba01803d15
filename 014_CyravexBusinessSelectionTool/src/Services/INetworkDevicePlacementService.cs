/*
 * Computes placement for network devices. FindFreeDevicePositions pairs devices with
 * NetworkPlacementData, filtered by supported network type strings, and reads each device's
 * NetworkPlacement through the selector. FindYPositionForNewLogicalNetwork returns a double
 * vertical coordinate.
 */
using System;
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;

// ReSharper disable once CheckNamespace

namespace Cyravex.Business.SelectionTool.Services
{
    public interface INetworkDevicePlacementService
    {
        IEnumerable<Tuple<Device, NetworkPlacementData>> FindFreeDevicePositions(IEnumerable<Device> device, IEnumerable<string> supportedNetworkTypes, Func<Device, NetworkPlacement> networkPlacementSelector, ImageTypes imageType);

        double FindYPositionForNewLogicalNetwork(ISolutionGraph graph, IEnumerable<Model.Network.NetworkInterface> networkInterfaces);
    }
}
