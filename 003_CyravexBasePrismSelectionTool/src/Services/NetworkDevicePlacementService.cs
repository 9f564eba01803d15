using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Prism.SelectionTool.Helper.PlacementService;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Base.Prism.SelectionTool.Services
{
    /// <summary>
    /// Places devices in the network drawings of the solution. A device is shown in a drawing when
    /// it has a network interface of the drawing's network types. A shown device without a position
    /// gets the first free place, row by row from the top left of the canvas, clear of the devices
    /// placed already; devices of one networking group are placed together as one area.
    /// </summary>
    public class NetworkDevicePlacementService : INetworkDevicePlacementService
    {
        private readonly ISolutionGraph _solutionGraph;

        public NetworkDevicePlacementService(ISolutionGraph solutionGraph)
        {
            _solutionGraph = solutionGraph;
        }

        /// <summary>
        /// Placed devices keep their position; only their visibility follows their interfaces.
        /// </summary>
        public IEnumerable<Tuple<Device, NetworkPlacementData>> FindFreeDevicePositions(IEnumerable<Device> device, IEnumerable<string> supportedNetworkTypes, Func<Device, NetworkPlacement> networkPlacementSelector, ImageTypes imageType)
        {
            var devices = device.ToList();
            var networkTypes = supportedNetworkTypes.ToList();
            var sizeImageType = GetSizeImageType(imageType);
            var occupiedAreas = NetworkConfiguratorPlacementHelper.GetAllOccupiedAreas(_solutionGraph, networkPlacementSelector, sizeImageType).Values.ToList();

            var placementData = new Dictionary<Device, NetworkPlacementData>();
            var devicesToPlace = new List<PlaceableDevice>();
            foreach (var item in devices)
            {
                var placement = networkPlacementSelector(item);
                var visible = _solutionGraph.GetNetworkInterfaces(item).Any(networkInterface => networkTypes.Contains(networkInterface.NetworkType));
                if (!visible || (placement.IsPlaced && placement.X.HasValue && placement.Y.HasValue))
                {
                    placementData[item] = new NetworkPlacementData(placement.Placement, visible, placement.X, placement.Y);
                    continue;
                }
                devicesToPlace.Add(new PlaceableDevice(item, NetworkConfiguratorPlacementHelper.GetDeviceSize(item, _solutionGraph, sizeImageType), NetworkingGroupHelper.GetPlacementInfo(item)));
            }

            foreach (var group in Group.CreateGroups(devicesToPlace))
            {
                var size = group.Size;
                var position = FindFreePosition(size, occupiedAreas);
                group.Place(position);
                occupiedAreas.Add(new Rect(position, size));
                foreach (var placed in group.GetAllDevices())
                {
                    placementData[placed.Device] = new NetworkPlacementData(true, true, placed.Position.X, placed.Position.Y);
                }
            }

            return devices.Select(item => Tuple.Create(item, placementData[item])).ToList();
        }

        public double FindYPositionForNewLogicalNetwork(ISolutionGraph graph, IEnumerable<NetworkInterface> networkInterfaces)
        {
            return ConfiguratorLayoutHelper.FindNetworkYPosition(graph, networkInterfaces);
        }

        /// <summary>
        /// The first place in a row where the area keeps the device distances to every occupied
        /// area. A row is left when the area would pass the canvas width; the next row starts below
        /// the lowest of the areas that blocked the current one.
        /// </summary>
        private static Point FindFreePosition(Size size, IList<Rect> occupiedAreas)
        {
            var y = LayoutConstants.Canvas.StartY;
            while (true)
            {
                var x = LayoutConstants.Canvas.StartX;
                var blockingAreas = new List<Rect>();
                do
                {
                    var candidate = new Rect(x, y, size.Width, size.Height);
                    var blocking = occupiedAreas.Where(area => IsTooClose(area, candidate)).ToList();
                    if (!blocking.Any())
                    {
                        return new Point(x, y);
                    }
                    blockingAreas.AddRange(blocking);
                    x = blocking.Max(area => area.Right) + LayoutConstants.Device.XDistance;
                }
                while (x + size.Width <= LayoutConstants.Canvas.MaxX);

                y = blockingAreas.Min(area => area.Bottom) + LayoutConstants.Device.YDistance;
            }
        }

        private static bool IsTooClose(Rect area, Rect candidate)
        {
            return area.Left < candidate.Right + LayoutConstants.Device.XDistance && candidate.Left < area.Right + LayoutConstants.Device.XDistance
                && area.Top < candidate.Bottom + LayoutConstants.Device.YDistance && candidate.Top < area.Bottom + LayoutConstants.Device.YDistance;
        }

        /// <summary>
        /// The sizes of the devices are kept per drawing: logical, physical and 24 V DC.
        /// </summary>
        private static ImageTypes GetSizeImageType(ImageTypes imageType)
        {
            switch (imageType)
            {
                case ImageTypes.NetworkLogical:
                case ImageTypes.LogicalParallel:
                case ImageTypes.NetworkConfiguratorLogical:
                    return ImageTypes.NetworkLogical;
                case ImageTypes.NetworkTopological:
                case ImageTypes.PhysicalParallel:
                case ImageTypes.NetworkConfiguratorPhysical:
                    return ImageTypes.NetworkTopological;
                case ImageTypes.NetworkDc24:
                case ImageTypes.Dc24VoltParallel:
                case ImageTypes.NetworkConfiguratorDc24Volt:
                    return ImageTypes.NetworkDc24;
                default:
                    throw new NetworkConfiguratorException("unknown imageType");
            }
        }
    }
}
