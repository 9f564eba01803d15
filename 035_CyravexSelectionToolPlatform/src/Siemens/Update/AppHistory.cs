using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    /// <summary>
    /// Release history of one application as the update service sends it. JSON keys are
    /// lower-case, like those of HistoryItem.
    /// </summary>
    [DataContract]
    [DebuggerDisplay("AppName={AppName}")]
    public class AppHistory
    {
        [DataMember(Name = "appname")]
        public string AppName { get; set; }

        [DataMember(Name = "history")]
        public List<HistoryItem> History { get; set; }
    }
}
