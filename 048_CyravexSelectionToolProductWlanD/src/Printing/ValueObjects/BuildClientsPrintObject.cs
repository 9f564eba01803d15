/*
 * Carries the localized headers, title and participant rows for the client-building part of a WLAN
 * printout.
 */
using System.Collections.Generic;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Printing.ValueObjects
{
    public class BuildClientsPrintObject
    {
        public string Client1Header { get; set; }
        public string Client2Header { get; set; }
        public IEnumerable<ParticipantValueObject> Participants { get; set; }
        public string PropertiesHeader { get; set; }
        public string Title { get; set; }
    }
}
