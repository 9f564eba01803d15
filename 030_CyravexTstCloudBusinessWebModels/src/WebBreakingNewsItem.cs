/*
 * Holds one breaking-news entry as a headline and a description.
 */
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class WebBreakingNewsItem
    {
        [DataMember(Name = "headline")]
        public string Headline { get; set; }

        [DataMember(Name = "description")]
        public string Description { get; set; }
    }
}
