using System.Runtime.Serialization;

namespace Cyravex.TstCloud.Business.Web.Models.Editions
{
    /// <summary>
    /// One order-list export line; the upper-case member names are the field names the export
    /// format expects.
    /// </summary>
    [DataContract]
    public class ExportOrderItem
    {
        public ExportOrderItem(string mlfb, string articleText, int orderCount)
        {
            Mlfb = mlfb;
            Description = articleText;
            // The int count is stored as a double for the QUANTITY field.
            Quantity = orderCount;
        }

        [DataMember(Name = "MANUFACTURER_TYPE_DESCR")]
        public string Description { get; set; }

        [DataMember(Name = "MANUFACTURER_PID", IsRequired = true)]
        public string Mlfb { get; set; }

        /// <summary>
        /// Constant unit code sent with every line regardless of the article.
        /// </summary>
        [DataMember(Name = "ORDER_UNIT", IsRequired = true)]
        public string OrderUnit => "C62";

        [DataMember(Name = "QUANTITY", IsRequired = true)]
        public double Quantity { get; set; }

        /// <summary>
        /// Constant supplier identifier sent with every line.
        /// </summary>
        [DataMember(Name = "SUPPLIER_ID_GLN", IsRequired = true)]
        public string SupplierGerman => "1234567890123";
    }
}
