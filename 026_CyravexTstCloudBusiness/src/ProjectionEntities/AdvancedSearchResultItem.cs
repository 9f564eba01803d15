#region

using System.Collections.Generic;
using System.Runtime.Serialization;

#endregion

namespace Cyravex.TstCloud.Business.ProjectionEntities
{
    /// <summary>
    /// Ergebnis der erweiterten Suche für den Client; nur Felder mit DataMember werden
    /// serialisiert.
    /// </summary>
    [DataContract]
    public class AdvancedSearchResultItem
    {
        /// <summary>
        /// ID
        /// </summary>
        [DataMember(Name = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        [DataMember(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        /// Bild-Url
        /// </summary>
        [DataMember(Name = "imageUrl")]
        public string ImageUrl { get; set; }

        /// <summary>
        /// PLT
        /// </summary>
        [DataMember(Name = "type")]
        public string Type { get; set; }

        /// <summary>
        /// (Comma-Seperated List)
        /// </summary>
        public string DeviceTypeNames { get; set; }

        /// <summary>
        /// Liste von Gerätetypen
        /// </summary>
        [DataMember(Name = "deviceTypeNames")]
        public List<string> DeviceTypeNamesList { get; set; }
    }
}
