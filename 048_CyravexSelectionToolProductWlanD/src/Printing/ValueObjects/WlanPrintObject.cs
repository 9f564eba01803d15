/*
 * Groups the four printout sections and a WLAN header into one object handed on for printing.
 */
namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Printing.ValueObjects
{
    public class WlanPrintObject
    {
        public BuildClientsPrintObject BuildClientsPrintObject { get; set; }

        public ResultPrintObject ResultPrintObject { get; set; }

        public StretchPrintObject StretchPrintObject { get; set; }

        public SummaryPrintObject SummaryPrintObject { get; set; }

        public string WlanHeader { get; set; }
    }
}
