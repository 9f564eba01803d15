namespace Cyravex.Business.SelectionTool.Model
{
    /// <summary>
    /// Keys of properties stored on a device.
    /// </summary>
    public static class DevicePropertyKeys
    {
        public const string ConfigurationControl = "ConfigurationControl";
        public const string DtSavedData = "DtSavedData";
        public const string IsDtCompleted = "IsDtCompleted";
        public const string Kmat = "Kmat";
    }
}
