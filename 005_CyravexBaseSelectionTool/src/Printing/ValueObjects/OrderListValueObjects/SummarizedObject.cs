/*
 * One order-list row, with counts and prices held as preformatted strings, so formatting happens
 * before the row is built.
 */
namespace Cyravex.Base.SelectionTool.Printing.ValueObjects.OrderListValueObjects
{
    public class SummarizedObject
    {
        public string AllCount { get; set; }
        public string ArticleNumber { get; set; }
        public string ConfiguredCount { get; set; }
        public string Description { get; set; }
        public string ListPrice { get; set; }
        public string Quantity { get; set; }
        public string SingleParts { get; set; }
        public string SumPrize { get; set; }
    }
}
