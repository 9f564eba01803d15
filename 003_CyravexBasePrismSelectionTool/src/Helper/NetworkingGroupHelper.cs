/*
 * Stores where a device belongs in the network placement as a single device property,
 * NetworkingGroupId, and reads it back. The property holds the parent group, group, sort number
 * and children orientation joined by dots, for example "1.2.3.Vertical". SetPlacementInfo writes
 * the string and GetPlacementInfo parses it, so both must keep the same field order and separator.
 * Group.CreateGroups reads these same fields to nest groups, order devices and lay out sub groups.
 */
using Cyravex.Base.Prism.SelectionTool.Helper.PlacementService;
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.Prism.SelectionTool.Helper
{
    public class NetworkingGroupHelper
    {
        public enum ChildrenGroupsOrientation
        {
            Horizontal,
            Vertical
        }

        public class DevicePlacementInfo
        {
            public readonly int ParentGroup;
            public readonly int Group;
            public readonly int DeviceSort;
            public readonly ChildrenGroupsOrientation ChildrenGroupsOrientation;

            public DevicePlacementInfo(int parentGroup, int group, int deviceSort,
                ChildrenGroupsOrientation childrenGroupsOrientation)
            {
                ParentGroup = parentGroup;
                Group = group;
                DeviceSort = deviceSort;
                ChildrenGroupsOrientation = childrenGroupsOrientation;
            }
        }

        private const string Separator = ".";

        public static DevicePlacementInfo GetPlacementInfo(Device device)
        {
            var networkingGroupId = device.GetProperty("NetworkingGroupId") as string;
            if (networkingGroupId == null) return null;

            // Empty parts are dropped, so "1..2.3.Horizontal" still gives four parts. Any other
            // count returns null, and a non-numeric number part makes int.Parse throw a
            // FormatException.
            var splittedResult = networkingGroupId.Split(new[] {Separator}, System.StringSplitOptions.RemoveEmptyEntries);
            if (splittedResult.Length != 4) return null;

            var parentGroupId = int.Parse(splittedResult[0]);
            var groupId = int.Parse(splittedResult[1]);
            var sortId = int.Parse(splittedResult[2]);
            // Only the exact text "Horizontal" gives Horizontal; every other fourth part reads as
            // Vertical.
            var childrenGroupsOrientation = splittedResult[3] == ChildrenGroupsOrientation.Horizontal.ToString()
                ? ChildrenGroupsOrientation.Horizontal
                : ChildrenGroupsOrientation.Vertical;

            return new DevicePlacementInfo(parentGroupId, groupId, sortId, childrenGroupsOrientation);
        }

        public static void SetPlacementInfo(Device device, DevicePlacementInfo info)
        {
            if (device == null) throw new NetworkConfiguratorException("No device specified");
            if (info == null) throw new NetworkConfiguratorException("No info specified");
            // Writes the enum member's name, such as "Horizontal", which is exactly what
            // GetPlacementInfo compares against.
            var concatString = info.ParentGroup + Separator + info.Group + Separator + info.DeviceSort + Separator + info.ChildrenGroupsOrientation;

            device.SetProperty("NetworkingGroupId", concatString, true);
        }
    }
}
