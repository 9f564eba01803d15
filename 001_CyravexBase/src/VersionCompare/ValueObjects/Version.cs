/*
 * A product version with the features it supports; SupportedFeatures starts as an empty list
 * rather than null.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace Cyravex.Base.VersionCompare.ValueObjects
{
    [DataContract]
    [DebuggerDisplay("Version: Id={Id}, Name={LocalizedName}")]
    public class Version : CompareBase
    {
        [DataMember(Name = "supportedFeatures")]
        public IEnumerable<Feature> SupportedFeatures { get; set; } = new List<Feature>();
    }
}
