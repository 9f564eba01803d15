/*
 * Data contract for one product entry, whose member names come from the DataMember attributes
 * rather than the property names. No member is required, so absent entries leave default values.
 */
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.Mall
{
    [DataContract]
    public class MallProductData
    {
        [DataMember(Name = "articleNumber", IsRequired = false)]
        public string ArticleNumber { get; set; }

        [DataMember(Name = "currency", IsRequired = false)]
        public string Currency { get; set; }

        [DataMember(Name = "description", IsRequired = false)]
        public string Description { get; set; }

        /// <summary>
        /// A double, so a missing listprice reads as 0; ListpriceText carries the price as text,
        /// and ProductFound is a string rather than a bool.
        /// </summary>
        [DataMember(Name = "listprice", IsRequired = false)]
        public double Listprice { get; set; }

        [DataMember(Name = "listpriceText", IsRequired = false)]
        public string ListpriceText { get; set; }

        [DataMember(Name = "masterNodeId", IsRequired = false)]
        public string MasterNodeId { get; set; }

        [DataMember(Name = "productFound", IsRequired = false)]
        public string ProductFound { get; set; }

        [DataMember(Name = "requestedArticleNumber", IsRequired = false)]
        public string RequestedArticleNumber { get; set; }
    }
}
