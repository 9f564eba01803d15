/*
 * Picks the property filter for a device type id. Each known id gets a new instance of its
 * dedicated filter, three ids share the Siplus-only catalog filter, and anything else, including
 * null, falls back to the default filter. The static IsDefaultFilter flag records whether the
 * fallback was chosen.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.SelectionTool.Business.Filters.DevicePropertiesFilter
{
    public class DevicePropertyFilterFactory
    {
        /// <summary>
        /// Shared across all callers and overwritten by every GetDevicePropertyFilter call, so it
        /// describes only the most recent lookup.
        /// </summary>
        public static bool IsDefaultFilter { get; private set; }

        public static IDevicePropertyFilter GetDevicePropertyFilter(string deviceTypeId)
        {
            IsDefaultFilter = false;
            // Ids match exactly and case-sensitively, so "et200_pro" would get the default filter.
            switch (deviceTypeId)
            {
                case "ET200_PRO":
                    return new DevicePropertyFilterEt200Pro();
                case "ET200_M":
                    return new DevicePropertyFilterEt200M();
                case "ET200_S":
                    return new DevicePropertyFilterEt200S();
                case "ET200_MP":
                    return new DevicePropertyFilterEt200Mp();
                case "S7_300":
                    return new DevicePropertyFilterS7300();
                case "S7_1500":
                    return new DevicePropertyFilterS71500();
                case "ET200_SP":
                    return new DevicePropertyFilterEt200Sp();
                case "S7_1200":
                    return new DevicePropertyFilterS71200();
                case "ET200_ISP":
                    return new DeviceSimaticSiplusCatalogFilter();
                case "LOGO8":
                    return new DeviceSimaticSiplusCatalogFilter();
                case "LOGO":
                    return new DeviceSimaticSiplusCatalogFilter();
                case "S7_400":
                    return new DevicePropertyFilterS7400();
                default:
                    IsDefaultFilter = true;
                    return new DevicePropertyFilterDefault();
            }
        }


    }
}
