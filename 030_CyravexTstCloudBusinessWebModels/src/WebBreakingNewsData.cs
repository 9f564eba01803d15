/*
 * Bundles breaking-news items in a string-keyed dictionary together with the list of available
 * languages, for serialization to the web client.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models
{
    [DataContract]
    public class WebBreakingNewsData
    {
        [DataMember(Name = "breakingNewsItems")]
        public Dictionary<string, WebBreakingNewsItem> BreakingNewsItems { get; set; }

        [DataMember(Name = "availableLanguages")]
        public List<string> AvailableLanguages { get; set; }
    }
}
