/*
 * Holds one item to print: its business context, the content object and a localized description.
 */
using Cyravex.Business.SelectionTool.Model;

namespace Cyravex.Base.SelectionTool.Printing
{
    public class PrintContent
    {
        public Identifiable BusinessContext { get; set; }
        public object Content { get; set; }
        public string LocalizedPrintDescription { get; set; }
    }
}
