/*
 * Records the browser environment a client reports for statistics. Language, edition, operating
 * system, orientation, screen size, user agent and version are free strings, next to an intranet
 * flag. SessionStart is optional and stays null when it is not sent. The debugger display shows
 * only the language and the operating system.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models.Statistics
{
    [DataContract]
    [DebuggerDisplay("Language={BrowserLanguage}, System={OperatingSystem}")]
    public class WebBrowserEnvironment
    {
        [DataMember(Name = "browserLanguage")]
        public string BrowserLanguage { get; set; }

        [DataMember(Name = "edition")]
        public string Edition { get; set; }

        [DataMember(Name = "operatingSystem")]
        public string OperatingSystem { get; set; }

        [DataMember(Name = "orientation")]
        public string Orientation { get; set; }

        [DataMember(Name = "screenSize")]
        public string ScreenSize { get; set; }

        [DataMember(Name = "sessionStart")]
        public DateTime? SessionStart { get; set; }

        [DataMember(Name = "siemensIntranet")]
        public bool SiemensIntranet { get; set; }

        [DataMember(Name = "userAgent")]
        public string UserAgent { get; set; }

        [DataMember(Name = "version")]
        public string Version { get; set; }
    }
}
