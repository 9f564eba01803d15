/*
 * Carries the result section of a printout: its title, column headers for both transmission
 * directions, and participant rows.
 */
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Printing.ValueObjects
{
    public class ResultPrintObject
    {
        public string DescriptionHeader { get; set; }
        public IEnumerable<ParticipantValueObject> Participants { get; set; }
        public string Stretch1to2Header { get; set; }
        public string Stretch2to1Header { get; set; }
        public string Title { get; set; }
    }
}
