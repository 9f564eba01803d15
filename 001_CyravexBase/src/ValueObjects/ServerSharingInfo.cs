/*
 * A data-contract record describing how a project is shared: a collaboration flag, creation time
 * text, an optional expiry, password details, mailto content, the project name, a received error
 * text, the shared id and the share URL. Serialized names are lowercase camel case, as given in
 * each DataMember.
 */
using System;

using System.Runtime.Serialization;

namespace Cyravex.Base.ValueObjects
{
    [DataContract]
    public class ServerSharingInfo : IDisposable
    {
        #region Properties

        [DataMember(Name = "collaborativeWorking")]
        public bool CollaborativeWorking { get; set; }

        [DataMember(Name = "creationTimeText")]
        public string CreationTimeText { get; set; }

        /// <summary>
        /// The expiry is a nullable number, so an absent expiry is distinct from zero.
        /// </summary>
        [DataMember(Name = "expireDate")]
        public double? ExpireDate { get; set; }

        [DataMember(Name = "hasPassword")]
        public bool HasPassword { get; set; }

        [DataMember(Name = "mailToContent")]
        public string MailToContent { get; set; }

        [DataMember(Name = "password")]
        public string Password { get; set; }

        [DataMember(Name = "projectName")]
        public string ProjectName { get; set; }

        [DataMember(Name = "receivedError")]
        public string ReceivedError { get; set; }

        [DataMember(Name = "sharedId")]
        public string SharedId { get; set; }

        [DataMember(Name = "shareUrl")]
        public string ShareUrl { get; set; }

        #endregion Properties

        #region IDisposable Member

        public void Dispose()
        {
        }

        #endregion IDisposable Member
    }
}
