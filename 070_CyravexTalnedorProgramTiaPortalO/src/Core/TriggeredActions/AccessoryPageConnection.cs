/*
 * Immutable holder that pairs a section name and device type with their accessory visibility
 * connectors. All three values are fixed at construction and exposed read-only.
 */
using System.Collections.Generic;

namespace Cyravex.Talnedor.Program.TiaPortalOpenness.Core.TriggeredActions
{
    class AccessoryPageConnection
    {
        public AccessoryPageConnection(string sectionName, string deviceType,
            IEnumerable<AccessoryVisibilityInspectorConnector> accessories)
        {
            SectionName = sectionName;
            DeviceType = deviceType;
            Accessories = accessories;
        }

        public IEnumerable<AccessoryVisibilityInspectorConnector> Accessories { get; }

        public string DeviceType { get; }

        public string SectionName { get; }
    }
}
