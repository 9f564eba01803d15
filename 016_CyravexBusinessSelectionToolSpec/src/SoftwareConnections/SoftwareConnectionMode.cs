namespace Cyravex.Business.SelectionTool.Specific.SoftwareConnections
{
    /// <summary>
    /// How software is connected to devices: a single connection, one for each type, or several.
    /// </summary>
    public enum SoftwareConnectionMode
    {
        Single,
        OneForType,
        Multiple,
        /// <summary>
        /// Other names of Single and OneForType: only one connected device, or only one connected
        /// device of each type.
        /// </summary>
        OnlySingle = Single,
        OnlySameType = OneForType,
        SingleConnection = 3,
        SinglePerDriveType = 4,
        Allowed = 5
    }
}
