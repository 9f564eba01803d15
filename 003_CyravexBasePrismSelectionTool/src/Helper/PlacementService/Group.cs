using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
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
    }
}
