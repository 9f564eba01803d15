/*
 * One tracked event: an EventId, its parameters stored as a serialized string, the account and
 * browser environment it came from, the language, the login state and the recording time. Its Id
 * comes from TrackingBase.
 */
#region

using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;
using System.Xml.Linq;
using Cyravex.TstCloud.Business.Base;

#endregion

namespace Cyravex.TstCloud.Business
{
    [DebuggerDisplay("RecordingTime={RecordingTime}")]
    public class TrackingObject : TrackingBase
    {
        #region Properties

        public virtual Account Account { get; set; }

        public string AccountId { get; set; }

        public BrowserEnvironment BrowserEnvironment { get; set; }

        public int BrowserEnvironmentId { get; set; }

        public int EventId { get; set; }

        /// <summary>
        /// Params (serialized)
        /// </summary>
        public string EventParams { get; set; }

        /// <summary>
        /// Gives an XML view over EventParams. Reading parses the stored string on every call and
        /// returns null when it is null or empty, while malformed text makes XElement.Parse throw.
        /// Setting stores the element's ToString text, and a null value throws.
        /// </summary>
        public XElement EventParamsXml
        {
            get
            {
                if (!string.IsNullOrEmpty(EventParams))
                {
                        return XElement.Parse(EventParams);
                }
                return null;
            }
            set { EventParams = value.ToString(); }
        }

        /// <summary>
        /// Sprache 
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// Eingeloggt zu dem Zeitpunkt
        /// </summary>
        public bool LoggedIn { get; set; }

        /// <summary>
        /// Aufnahmezeitpunkt
        /// </summary>
        public System.DateTime RecordingTime { get; set; }
        #endregion
    }
}
