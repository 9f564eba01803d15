/*
 * Named string values for accessory categories. Any comparison against them is an exact string
 * match, so each value must stay character for character as written.
 */
namespace Cyravex.SelectionTool.Business.Filters.AccessoryCatalogFilter
    {
    public static class Constants
        {
        public const string NetworkSecurityAccessory = "NetworkSecuritySimpleAccessory";
        public const string NetworkSecurityScalanceMAccessory = "NetworkSecurityScalanceMAcessory";
        public const string Antennas = "Antennas";
        public const string AntennaCables = "AntennaCables";
        public const string BusAdapter = "BusAdapter";
        }
    }
