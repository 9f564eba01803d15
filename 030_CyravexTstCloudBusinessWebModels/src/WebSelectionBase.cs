/*
 * Base shape of a selectable entry: an id, a localized name, a selection type id and an integer
 * sort key that stays 0 until set.
 */
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class WebSelectionBase
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "localizedName")]
        public string LocalizedName { get; set; }

        [DataMember(Name = "selectionTypeId")]
        public string SelectionTypeId { get; set; }

        [DataMember(Name = "sorting")]
        public int Sorting { get; set; }
    }
}
