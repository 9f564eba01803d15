using System.Collections.Generic;
using Cyravex.TstCloud.Business.ProjectionEntities;
using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models.Search
{
    /// <summary>
    /// Search result page sent to the browser; property names on the wire come from the DataMember
    /// names, so renaming a C# property leaves the client contract unchanged.
    /// </summary>
    [DataContract]
    public class AdvancedSearchResult
    {
        [DataMember(Name = "searchResultItems")]
        public List<AdvancedSearchResultItem> SearchResultItems { get; set; }

        [DataMember(Name = "duration")]
        public double Duration { get; set; }

        [DataMember(Name = "applicationUrl")]
        public string ApplicationUrl { get; set; }

        /// <summary>Gets or sets the search term.</summary>
        /// <value>The search term.</value>
        [DataMember(Name = "searchTerm")]
        public string SearchTerm { get; set; }

        [DataMember(Name = "serviceUrl")]
        public string ServiceUrl { get; set; }

        /// <summary>Gets or sets the total count.</summary>
        /// <value>The total count.</value>
        [DataMember(Name = "totalCount")]
        public int TotalCount { get; set; }

        /// <summary>Gets or sets the page count.</summary>
        /// <value>The page count.</value>
        [DataMember(Name = "pageCount")]
        public int PageCount { get; set; }

        /// <summary>
        /// Set separately from TotalCount and PageCount; nothing here derives one from the others.
        /// </summary>
        [DataMember(Name = "hasMoreResults")]
        public bool HasMoreResults { get; set; }

    }
}
