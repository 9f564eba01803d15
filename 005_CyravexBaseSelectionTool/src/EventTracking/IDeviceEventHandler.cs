namespace Cyravex.Base.SelectionTool.EventTracking
{
    /// <summary>
    /// Records device statistics from change tracking; resolved once at start-up.
    /// </summary>
    public interface IDeviceEventHandler
    {
    }
}
