/*
 * Holds the id and localized name shared by versions and features, serialized as "id" and
 * "localizedName".
 */
using System.Runtime.Serialization;

namespace Cyravex.Base.VersionCompare.ValueObjects
{
    [DataContract]
    public abstract class CompareBase
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "localizedName")]
        public string LocalizedName { get; set; }
    }
}
