/*
 * A data-contract record of a file held on a server, with metadata and an optional content stream,
 * serialized under lowercase camel-case member names. Disposing the record flushes and disposes
 * the content stream when one is set.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;

namespace Cyravex.Base.ValueObjects
{
    [DataContract]
    [DebuggerDisplay("Id={Id}, Name={Name}, LastWriteTime={LastWriteTime}")]
    public class ServerFile : IDisposable
    {
        /// <summary>
        /// Leaves every property at its default, including a null Id.
        /// </summary>
        public ServerFile()
        {}

        public ServerFile(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id");
            }

            Id = id;
        }

        #region Properties

        /// <summary>
        /// Disposing the ServerFile also disposes this stream.
        /// </summary>
        [DataMember(Name = "content")]
        public Stream Content { get; set; }

        [DataMember(Name = "creationTime")]
        public DateTime CreationTime { get; set; }

        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "isProjectOwner")]
        public bool IsProjectOwner { get; set; }

        [DataMember(Name = "lastWriteTime")]
        public DateTime LastWriteTime { get; set; }

        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "solutionStatus")]
        public SolutionStatus SolutionStatus { get; set; }

        [DataMember(Name = "status")]
        public FileStatus Status { get; set; }

        #endregion Properties

        #region IDisposable Member

        public void Dispose()
        {
            if (Content != null)
            {
                Content.Flush();
                Content.Dispose();
            }
        }

        #endregion IDisposable Member
    }
}
