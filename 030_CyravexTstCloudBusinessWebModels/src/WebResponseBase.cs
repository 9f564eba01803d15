using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models
{
    /// <summary>
    /// Wrapper for web api responses.
    /// </summary>
    /// <typeparam name="T">Response type.</typeparam>
    [DataContract]
    public class WebResponseBase<T>
    {
        #region Properties

        /// <summary>
        /// Wrap response data.
        /// </summary>
        [DataMember(Name = "dataContent")]
        public T DataContent { get; set; }

        /// <summary>
        /// This flag travels with every response, whatever DataContent holds.
        /// </summary>
        [DataMember(Name = "loggedOutExternal")]
        public bool LoggedOutExternal { get; set; }

        /// <summary>
        /// Indicate that there is no session existing and a new one has to be created.
        /// </summary>
        [DataMember(Name = "sessionLost")]
        public bool SessionLost { get; set; }

        #endregion
    }
}
