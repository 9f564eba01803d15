/*
 * Data contract that wraps the product entries under the optional products member, which stays
 * null when absent.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Cyravex.SelectionTool.Platform.Siemens.Mall
{
    [DataContract]
    public class MallProducts
    {
        [DataMember(Name = "products", IsRequired = false)]
        public IEnumerable<MallProductData> Products { get; set; }
    }
}
