using System;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models
{
    /// <summary>
    /// Every setter is private, so an instance only gets its values by deserializing what the
    /// browser sends. Server code can read these values but not set them.
    /// </summary>
    [DataContractAttribute]
    public class WebLogItem
    {
        /// <summary>
        /// Holds browser information.
        /// For Example, report the browser name, version, platform and supported functionality.
        /// </summary>
        [DataMember(Name = "browserInfo")]
        public string BrowserInfo { get; private set; }


        /// <summary>
        /// Event details.
        /// </summary>
        [DataMember(Name = "details")]
        public string Details { get; private set; }


        /// <summary>
        /// LogLevel of the loged issue.
        /// </summary>
        [DataMember(Name = "logLevel")]
        public string LogLevel { get; private set; }


        /// <summary>
        /// Time of the clientside loged issue.
        /// </summary>
        [DataMember(Name = "logTime")]
        public DateTime LogTime { get; private set; }


        /// <summary>
        /// Set message of any Exception.
        /// </summary>
        [DataMember(Name = "message")]
        public string Message { get; private set; }


        /// <summary>
        /// Holds the stacktrace of any exception.
        /// A stack trace is a report of the active stack frames at a certain point in time during the execution of a program.
        /// When a program crashes, typically also a stack trace is printed. 
        /// It is usually human-readable. Depending on the level of detail, the stack trace may include the name of each function, 
        /// the source line and the corresponding module name, or lower-level details. A stack trace is specific to a thread.
        /// </summary>
        [DataMember(Name = "stackTrace")]
        public string StackTrace { get; private set; }


        /// <summary>
        /// Holds the current url wich is the active cloud url + queries string.
        /// </summary>
        [DataMember(Name = "url")]
        public string Url { get; private set; } 
    }
}
