/*
 * Groups the pin assignment print entries under a label; IdentifiableText is not set by the
 * constructor and stays null until assigned.
 */
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.ModularDeviceConfigurator2.Printing.ValueObjects
{
    /// <summary>
    /// Summarizes the printing content of a pin assignment.
    /// </summary>
    public class PinAssignmentObject
    {
        public PinAssignmentObject(IEnumerable<PinAssignmentPrintObject> pinAssignmentObjects)
        {
            // The sequence is kept as passed, so a deferred query is re-run on each enumeration.
            PinAssignmentObjects = pinAssignmentObjects;
        }

        public string IdentifiableText { get; set; }
        public IEnumerable<PinAssignmentPrintObject> PinAssignmentObjects { get; set; }
    }
}
