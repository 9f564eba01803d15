/*
 * Describes a grouped order list for printing: header captions for each column, header text, a
 * total-price caption and sum, a price-on-request text, and a list of groups. Each group carries
 * its name, a numeric price with a currency code, a price-on-request flag and its GroupedObject
 * rows.
 */
using System.Collections.Generic;

namespace Cyravex.Base.SelectionTool.Printing.ValueObjects.OrderListValueObjects
{
    public class GroupedPrintObject
    {
        public string ArticleNumberHeader { get; set; }
        public string DescriptionHeader { get; set; }
        public string ConfiguredCountHeader { get; set; }
        public string AllCountHeader { get; set; }
        public string QuantityHeader { get; set; }
        public string SinglePartsHeader { get; set; }
        public string ListPriceHeader { get; set; }
        public string SumPrizeHeader { get; set; }
        public string DeviceHeader { get; set; }
        public string GroupHeader { get; set; }
        public string ProjectHeader { get; set; }
        public string HeaderText { get; set; }
        public string TotalPriceHeader { get; set; }
        public string SumPrice { get; set; }
        public string PriceOnRequest { get; set; }
        public IList<GroupDataObject> GroupDataObjects { get; set; } = new List<GroupDataObject>();
    }

    public class GroupDataObject
    {
        public string Group { get; set; }
        public double GroupPrice { get; set; }
        public string Currency { get; set; } = string.Empty;
        /// <summary>
        /// Here PriceOnRequest is a flag for each group, whereas GroupedPrintObject's
        /// PriceOnRequest is a caption string.
        /// </summary>
        public bool PriceOnRequest { get; set; }
        public IList<GroupedObject> GroupedObjects { get; set; } = new List<GroupedObject>();
    }
}
