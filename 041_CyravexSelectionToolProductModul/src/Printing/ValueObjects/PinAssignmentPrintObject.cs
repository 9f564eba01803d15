/*
 * Holds one article's pin assignment for printing: the constructor passes the DataTable to
 * ProviderHelper.CreatePinAssignment for the rows, and each PinAssignmentRowObject wraps its cell
 * strings as BasicPrintObject items.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing.ValueObjects
{
    public class PinAssignmentPrintObject
    {
        public PinAssignmentPrintObject(string mlfb, string accessoryMlfb, DataTable pinAssignmentTable)
        {
            Mlfb = mlfb;
            AccessoryMlfb = accessoryMlfb;
            PinAssignments = ProviderHelper.CreatePinAssignment(pinAssignmentTable);
        }

        public string AccessoryMlfb { get; set; }
        /// <summary>
        /// AccessoryText, ArticleText and Slot stay null until assigned.
        /// </summary>
        public string AccessoryText { get; set; }
        public string ArticleText { get; set; }
        public string Mlfb { get; set; }
        public IEnumerable<PinAssignmentRowObject> PinAssignments { get; set; }
        public string Slot { get; set; }
    }

    public class PinAssignmentRowObject
    {
        public PinAssignmentRowObject(IEnumerable<string> row)
        {
            // Select is deferred, so new BasicPrintObject instances are built on every enumeration
            // of PinAssignmentRow.
            PinAssignmentRow = row.Select(item => new BasicPrintObject(item));
        }

        public IEnumerable<BasicPrintObject> PinAssignmentRow { get; set; }
    }
}
