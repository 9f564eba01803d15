namespace Cyravex
{
    /// <summary>
    /// Ids of the device types, as a device holds them in its DeviceTypeId.
    /// </summary>
    public static class DeviceTypeIds
    {
        public const string ET200_AL = "ET200_AL";
        public const string ET200_ECOPN = "ET200_ECOPN";
        public const string ET200_MP = "ET200_MP";
        public const string ET200_SP = "ET200_SP";
        public const string NetworkSecurity = "NetworkSecurity";
        public const string S7_1500 = "S7_1500";
        public const string SitopSystem = "SitopSystem";
    }
}
