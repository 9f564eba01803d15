/*
 * Describes an ungrouped order list: column header captions, header text, a total-price caption,
 * the total sum as text, a price-on-request text, and the rows. Unlike the grouped form, it holds
 * rows directly instead of groups, and the row list starts empty.
 */
using System.Collections.Generic;

namespace Cyravex.Base.SelectionTool.Printing.ValueObjects.OrderListValueObjects
{
    public class SummarizedPrintObject
    {
        public string AllCountHeader { get; set; }
        public string ArticleNumberHeader { get; set; }
        public string ConfiguredCountHeader { get; set; }
        public string DescriptionHeader { get; set; }
        public string ListPriceHeader { get; set; }
        public string QuantityHeader { get; set; }
        public string SinglePartsHeader { get; set; }
        public string SumPrizeHeader { get; set; }
        public string HeaderText { get; set; }
        public string TotalPriceHeader { get; set; }
        public string SumPrice { get; set; }
        public string PriceOnRequest { get; set; }
        public IList<SummarizedObject> PrintObjects { get; set; } = new List<SummarizedObject>();
    }
}
