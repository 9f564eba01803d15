/*
 * Lists one recently used project by name and id, with its last-modified time held as a string
 * rather than a date.
 */
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class WebRecentProject
    {
        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "id")]
        public string Id { get; set; }

        [DataMember(Name = "lastModified")]
        public string LastModified{get; set; }
    }
}
