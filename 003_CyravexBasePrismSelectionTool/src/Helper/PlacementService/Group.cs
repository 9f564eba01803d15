using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;

namespace Cyravex.Base.Prism.SelectionTool.Helper.PlacementService
{
    /// <summary>
    /// A group of devices that basically only represents an area. Children groups can exist or not
    /// </summary>
    [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
    internal class Group
    {
        /// <summary>
        /// The devices that are in this group
        /// </summary>
        public readonly List<PlaceableDevice> Devices = new List<PlaceableDevice>();

        /// <summary>
        /// Sub groups of this group (not recursive)
        /// </summary>
        public readonly List<Group> SubGroups = new List<Group>();

        /// <summary>
        /// Whether the sub groups stand side by side or one below the other.
        /// </summary>
        public NetworkingGroupHelper.ChildrenGroupsOrientation ChildrenGroupsOrientation { get; private set; }

        /// <summary>
        /// The area of the devices and, below them and indented, of the sub groups.
        /// </summary>
        public Size Size
        {
            get
            {
                var subGroupsSize = SubGroupsSize;
                if (SubGroups.Count == 0)
                {
                    return DevicesSize;
                }
                var subGroupsTop = Devices.Count == 0 ? 0 : DevicesSize.Height + LayoutConstants.Device.YDistance;
                return new Size(Math.Max(DevicesSize.Width, LayoutConstants.Canvas.SubGroupLeftMargin + subGroupsSize.Width), subGroupsTop + subGroupsSize.Height);
            }
        }

        private Size DevicesSize
        {
            get
            {
                return Devices.Count == 0
                    ? new Size(0, 0)
                    : new Size(Devices.Sum(device => device.Size.Width) + (Devices.Count - 1) * LayoutConstants.Device.XDistance, Devices.Max(device => device.Size.Height));
            }
        }

        private Size SubGroupsSize
        {
            get
            {
                if (SubGroups.Count == 0)
                {
                    return new Size(0, 0);
                }
                var sizes = SubGroups.Select(group => group.Size).ToList();
                return ChildrenGroupsOrientation == NetworkingGroupHelper.ChildrenGroupsOrientation.Horizontal
                    ? new Size(sizes.Sum(size => size.Width) + (sizes.Count - 1) * LayoutConstants.Device.XDistance, sizes.Max(size => size.Height))
                    : new Size(sizes.Max(size => size.Width), sizes.Sum(size => size.Height) + (sizes.Count - 1) * LayoutConstants.Device.YDistance);
            }
        }

        /// <summary>
        /// Builds the groups to place, in the order of the devices: one for each networking group
        /// that is no sub group of another one, and one for each device without a networking group.
        /// Devices of a group are ordered by their sort number.
        /// </summary>
        public static IEnumerable<Group> CreateGroups(IEnumerable<PlaceableDevice> devices)
        {
            var groups = new List<Group>();
            var groupsById = new Dictionary<int, Group>();
            var infos = new Dictionary<Group, NetworkingGroupHelper.DevicePlacementInfo>();
            foreach (var device in devices)
            {
                var info = device.PlacementInfo;
                Group group;
                if (info == null || !groupsById.TryGetValue(info.Group, out group))
                {
                    group = new Group { ChildrenGroupsOrientation = info?.ChildrenGroupsOrientation ?? NetworkingGroupHelper.ChildrenGroupsOrientation.Horizontal };
                    groups.Add(group);
                    if (info != null)
                    {
                        groupsById.Add(info.Group, group);
                        infos.Add(group, info);
                    }
                }
                group.Devices.Add(device);
            }

            foreach (var group in groups)
            {
                group.Devices.Sort((first, second) => (first.PlacementInfo?.DeviceSort ?? 0).CompareTo(second.PlacementInfo?.DeviceSort ?? 0));
            }

            // A group whose parent is itself or not among the devices to place stands on its own.
            var rootGroups = new List<Group>();
            foreach (var group in groups)
            {
                NetworkingGroupHelper.DevicePlacementInfo info;
                Group parent;
                if (infos.TryGetValue(group, out info) && info.ParentGroup != info.Group && groupsById.TryGetValue(info.ParentGroup, out parent))
                {
                    parent.SubGroups.Add(group);
                    continue;
                }
                rootGroups.Add(group);
            }
            return rootGroups;
        }

        /// <summary>
        /// Sets the positions of the devices of this group and of its sub groups, with the group's
        /// top left corner at <paramref name="position"/>.
        /// </summary>
        public void Place(Point position)
        {
            var x = position.X;
            foreach (var device in Devices)
            {
                device.Position = new Point(x, position.Y);
                x += device.Size.Width + LayoutConstants.Device.XDistance;
            }

            var subGroupPosition = new Point(position.X + LayoutConstants.Canvas.SubGroupLeftMargin,
                position.Y + (Devices.Count == 0 ? 0 : DevicesSize.Height + LayoutConstants.Device.YDistance));
            foreach (var subGroup in SubGroups)
            {
                subGroup.Place(subGroupPosition);
                var size = subGroup.Size;
                subGroupPosition = ChildrenGroupsOrientation == NetworkingGroupHelper.ChildrenGroupsOrientation.Horizontal
                    ? new Point(subGroupPosition.X + size.Width + LayoutConstants.Device.XDistance, subGroupPosition.Y)
                    : new Point(subGroupPosition.X, subGroupPosition.Y + size.Height + LayoutConstants.Device.YDistance);
            }
        }

        /// <summary>
        /// The devices of this group and of all its sub groups.
        /// </summary>
        public IEnumerable<PlaceableDevice> GetAllDevices()
        {
            return Devices.Concat(SubGroups.SelectMany(group => group.GetAllDevices()));
        }
    }
}
