using System.Windows;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Helper.PlacementService
{
    /// <summary>
    /// A device that is placed inside a <see cref="Group"/>.
    /// </summary>
    internal class PlaceableDevice
    {
        public PlaceableDevice(Device device, Size size, NetworkingGroupHelper.DevicePlacementInfo placementInfo)
        {
            Device = device;
            Size = size;
            PlacementInfo = placementInfo;
        }

        public Device Device { get; }

        /// <summary>
        /// Null for a device that belongs to no networking group.
        /// </summary>
        public NetworkingGroupHelper.DevicePlacementInfo PlacementInfo { get; }

        /// <summary>
        /// The top left corner, set when its group is placed.
        /// </summary>
        public Point Position { get; set; }

        public Size Size { get; }
    }
}
