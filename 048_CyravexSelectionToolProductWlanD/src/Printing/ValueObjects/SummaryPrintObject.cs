
/*
 * Carries the summary section of a printout as strings. Each setting is stored as a header paired
 * with its value: channel, channel width, country, default WLAN, guard interval and Profinet. The
 * title is stored alongside them.
 */
namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Printing.ValueObjects
{
    public class SummaryPrintObject
    {
        public string Channel { get; set; }

        public string ChannelHeader { get; set; }

        public string ChannelWidth { get; set; }

        public string ChannelWidthHeader { get; set; }

        public string Country { get; set; }

        public string CountryHeader { get; set; }

        public string DefaultWlan { get; set; }

        public string DefaultWlanHeader { get; set; }

        public string GuardInterval { get; set; }

        public string GuardIntervalHeader { get; set; }

        public string Profinet { get; set; }

        public string ProfinetHeader { get; set; }

        public string Title { get; set; }
    }
}
