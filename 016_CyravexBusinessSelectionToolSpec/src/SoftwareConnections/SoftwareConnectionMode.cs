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
        SingleConnection,
        SinglePerDriveType,
        Allowed
    }
}
