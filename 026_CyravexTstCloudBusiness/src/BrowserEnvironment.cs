/*
 * Describes the browser session a tracking record came from: language, device, screen size,
 * operating system, edition, user agent and version. Data contract attributes serialize it under
 * camel-case names, and it takes its database-generated Id from TrackingBase.
 */
#region

using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Cyravex.TstCloud.Business.Base;

#endregion

namespace Cyravex.TstCloud.Business
{
    [DataContract]
    [DebuggerDisplay("Language={BrowserLanguage}, System={OperatingSystem}, SessionStart={SessionStart}")]
    public class BrowserEnvironment : TrackingBase
    {
        #region Properties

        [DataMember(Name = "browserLanguage")]
        public string BrowserLanguage { get; set; }

        [DataMember(Name = "deviceId")]
        public string DeviceId { get; set; }
        /// <summary>
        /// This is not a data member, so serialization writes only DeviceId and leaves the device
        /// object out.
        /// </summary>
        public virtual DeviceInstance DeviceInstance { get; set; }

        [DataMember(Name = "edition")]
        public string Edition { get; set; }

        [DataMember(Name = "mallAccountCountry")]
        public string MallAccountCountry { get; set; }

        [DataMember(Name = "operatingSystem")]
        public string OperatingSystem { get; set; }

        [DataMember(Name = "screenSize")]
        public string ScreenSize { get; set; }

        /// <summary>
        /// The type is nullable, so a session can be stored before its end is known.
        /// </summary>
        [DataMember(Name = "sessionEnd")]
        public DateTime? SessionEnd { get; set; }

        [DataMember(Name = "sessionStart")]
        public DateTime SessionStart { get; set; }

        [DataMember(Name = "siemensIntranet")]
        public bool SiemensIntranet { get; set; }
        
        [DataMember(Name = "userAgent")]
        public string UserAgent { get; set; }

        [DataMember(Name = "version")]
        public string Version { get; set; }

        #endregion

        #region CTor

        /// <summary>
        /// Objects created with new start with the current UTC time as SessionStart instead of
        /// DateTime.MinValue; setting the property afterwards overwrites it.
        /// </summary>
        public BrowserEnvironment()
        {
            SessionStart = DateTime.UtcNow;
        }
        #endregion
    }
}
