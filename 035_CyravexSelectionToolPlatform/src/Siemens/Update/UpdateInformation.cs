/*
 * Holds the result of an update check as a JSON data contract: app, edition, language, current and
 * offered versions, a file hash map, and tokens for the release and the packages.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.Update
{
    [DataContract]
    public class UpdateInformation
    {
        #region Properties

        [DataMember(Name = "appName")]
        public string AppName { get; set; }

        [DataMember(Name = "edition")]
        public string Edition { get; set; }

        [DataMember(Name = "hashFiles")]
        public IDictionary<string, ulong> HashFiles { get; set; }

        [DataMember(Name = "language")]
        public string Language { get; set; }

        [DataMember(Name = "licenseConfirmationRequired")]
        public bool LicenseConfirmationRequired { get; set; }

        /// <summary>
        /// CheckUpdateAsync parses this and Version with System.Version, so both need a form like
        /// "2.1.0". Any other form makes the check fail.
        /// </summary>
        [DataMember(Name = "newVersion")]
        public string NewVersion { get; set; }

        [DataMember(Name = "releaseToken")]
        public string ReleaseToken { get; set; }

        [DataMember(Name = "sourcePackageToken")]
        public string SourcePackageToken { get; set; }

        [DataMember(Name = "updaterPackageToken")]
        public string UpdaterPackageToken { get; set; }

        [DataMember(Name = "version")]
        public string Version { get; set; }

        #endregion Properties
    }
}
