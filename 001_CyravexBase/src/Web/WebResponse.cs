using System.Runtime.Serialization;

namespace Cyravex.Base.Web
{
    /// <summary>
    /// Wrapper to deserialize web response messages.
    /// </summary>
    /// <typeparam name="T">The type of the data content.</typeparam>
    [DataContract]
    public class WebResponse<T>
    {
        #region Properties

        /// <summary>
        /// Envelope of a server reply; the member names must match the JSON keys the server sends.
        /// </summary>
        [DataMember(Name = "recommendationsCount")]
        public int RecommendationsCount { get; set; }

        [DataMember(Name = "dataContent")]
        public T DataContent { get; set; }

        /// <summary>
        /// These flags report session state apart from the content, so callers check them even when
        /// DataContent is set.
        /// </summary>
        [DataMember(Name = "loggedOutExternal")]
        public bool LoggedOutExternal { get; set; }

        [DataMember(Name = "sessionLost")]
        public bool SessionLost { get; set; }

        #endregion
    }

}
