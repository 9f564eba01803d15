/*
 * A feature with its text id and an optional extra-information id. The service fills LocalizedName
 * and AdvancedInformation from these ids and leaves AdvancedInformation null when there is no id.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cyravex.Base.VersionCompare.ValueObjects
{
    [DataContract]
    [DebuggerDisplay("Feature: Id={Id}, Name={LocalizedName}, Advanced={AdvancedInformation}")]
    public class Feature : CompareBase
    {
        [DataMember(Name = "advancedInformation")]
        public string AdvancedInformation { get; set; }

        [DataMember(Name = "advancedInformationId")]
        public string AdvancedInformationId { get; set; }
    }
}
