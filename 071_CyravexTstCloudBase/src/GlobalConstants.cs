/*
 * Defines shared string keys for the clipboard and tracking timestamp, plus application property
 * names for the log configuration path and SignalR backplane connection.
 */
namespace Cyravex.TstCloud.Base
{
    public class GlobalConstants
    {
        public const string Clipboard = "Clipboard";
        public const string TrackingTimeStamp = "TrackingTimeStamp";

        public struct ApplicationProperties
        {
            public const string LogConfigFilePath = "LogConfigFilePath";
            public const string SignalRBackplaneConnectionString = "12000_TiaSelectionToolWeb";
        }
    }
}
