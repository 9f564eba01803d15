/*
 * Holds one release entry of an app history. It is bound through data contract serialization,
 * using the lowercase member names given on each property.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    [DataContract]
    [DebuggerDisplay("Version={Version} | Live={LiveRelease}")]
    public class HistoryItem
    {
        [DataMember(Name = "bugfixes")]
        public string Bugfixes { get; set; }

        [DataMember(Name = "features")]
        public string Features { get; set; }

        [DataMember(Name = "liverelease")]
        public DateTime LiveRelease { get; set; }

        [DataMember(Name = "version")]
        public string Version { get; set; }
    }
}
