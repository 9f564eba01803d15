/*
 * An order-list row that adds device and project text columns to the summarized row.
 */
namespace Cyravex.Base.SelectionTool.Printing.ValueObjects.OrderListValueObjects
{
    public class GroupedObject : SummarizedObject
    {
        public string Device { get; set; }
        public string Project { get; set; }
    }
}
