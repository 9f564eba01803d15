using System.Diagnostics;

namespace Cyravex.TstCloud.Business
{
    /// <summary>
    /// Objekt, welches ein GeräteInstanz dar stellt (einzigartige ID)
    /// </summary>
    [DebuggerDisplay("DeviceId={DeviceId}")]
    public class DeviceInstance
    {
        /// <summary>
        /// Die eindeutige ID
        /// </summary>
        public string DeviceId { get; set; }
    }
}
