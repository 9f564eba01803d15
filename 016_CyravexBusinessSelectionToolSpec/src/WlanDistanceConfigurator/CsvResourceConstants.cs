/*
 * Groups the string constants for WLAN distance calculation: dotted setting keys for channel
 * widths and frequency bands, IEEE standard names, device type names, CSV file names and column
 * headers, and short codes for standards and devices. Three small helpers work on these values.
 * GetChannelWidths returns the three width keys, IsStandard11N tests for the two 802.11n names,
 * and TypeOfWlanDevice.GetAll lazily yields the six device names in order.
 */
using System.Collections.Generic;

namespace Cyravex.Business.SelectionTool.Specific.WlanDistanceConfigurator
{
    public struct CsvResourceConstants
    {
        public struct ChannelWidths
        {
            public const string Width20MHz = "WlanDistanceCalculator.Settings.ChannelWidth.20MHz";

            public const string Width40MHzMinus =
                "WlanDistanceCalculator.Settings.ChannelWidth.40MHzMinus";

            public const string Width40MHzPlus = "WlanDistanceCalculator.Settings.ChannelWidth.40MHzPlus";

            /// <summary>
            /// Builds a new list on every call, so a caller that casts and changes it affects no
            /// other caller; the order is 20 MHz, 40 MHz minus, 40 MHz plus.
            /// </summary>
            public static IEnumerable<string> GetChannelWidths()
            {
                return new List<string> {Width20MHz, Width40MHzMinus, Width40MHzPlus};
            }
        }

        public struct IeeeStandards
        {
            public const string Standard11A = "802.11a";
            public const string Standard11G = "802.11g";
            public const string Standard11Na = "802.11na";
            public const string Standard11Ng = "802.11ng";

            /// <summary>
            /// A null input returns false. Otherwise the result comes from an exact, case-sensitive
            /// string comparison: "802.11na" and "802.11ng" give true, while "802.11NA" and
            /// "802.11a" give false.
            /// </summary>
            public static bool IsStandard11N(string standard)
            {
                if (standard == null)
                {
                    return false;
                }
                return standard == Standard11Na || standard == Standard11Ng;
            }
        }

        public struct TypeOfWlanDevice
        {
            public const string ScalanceW720 = "SCALANCE_W720";
            public const string ScalanceW730 = "SCALANCE_W730";
            public const string ScalanceW740 = "SCALANCE_W740";
            public const string ScalanceW760 = "SCALANCE_W760";
            public const string ScalanceW770 = "SCALANCE_W770";
            public const string ScalanceW780 = "SCALANCE_W780";

            /// <summary>
            /// Yields the six device names from W720 to W780 in declaration order; each enumeration
            /// starts over.
            /// </summary>
            public static IEnumerable<string> GetAll()
            {
                yield return ScalanceW720;
                yield return ScalanceW730;
                yield return ScalanceW740;
                yield return ScalanceW760;
                yield return ScalanceW770;
                yield return ScalanceW780;
            }
        }

        public struct CsvContent
        {
            public const string WlanFrequencyBand5Ghz = "WlanDistanceCalculator.Settings.FrequencyBand.5GHz";

            public const string WlanFrequencyBand3Ghz = "WlanDistanceCalculator.Settings.FrequencyBand.3GHz";

            /// <summary>
            /// Names of the country list files: one shared by W760 and W770, one for W780, and a
            /// general one.
            /// </summary>
            public const string FileNameCountryListW760W770 =
                "countrylist_SCALANCE_W770_W760";

            public const string FileNameCountryListW780 = "countrylist_SCALANCE_W780";

            public const string FileNameCountryList = "countrylist_SCALANCE";

            public const string DeviceFamilyName = "IndustrialCommunication";


            /// <summary>
            /// Exact header texts of the CSV columns; spaces and symbols, as in "PASSIVE SCAN", are
            /// part of the value.
            /// </summary>
            public const string ColumnNameCountry = "COUNTRY";
            public const string ColumnNameMode = "MODE";
            public const string ColumnNameChannel = "CH";
            public const string ColumnNameMhz = "MHz";
            public const string ColumnNameMw = "mW";
            public const string ColumnNameDbm = "dBm";
            /// <summary>
            /// These three headers parallel the three ChannelWidths keys: 20 MHz, 40 MHz minus and
            /// 40 MHz plus.
            /// </summary>
            public const string ColumnNameHt20 = "HT20";
            public const string ColumnNameHt40Minus = "HT40-";
            public const string ColumnNameHt40Plus = "HT40+";
            public const string ColumnNameUsage = "USAGE";
            public const string ColumnNamePassiveScan = "PASSIVE SCAN";
            public const string ColumnNameDfs = "DFS";
            public const string ColumnNameCert = "CERT";
            public const string ColumnNameDataRate = "DataTransferRate";
            public const string ColumnNameStreams = "Streams";
            /// <summary>
            /// Four 11n data rate columns, one for each combination of 20 or 40 MHz with 800 or 400
            /// ns.
            /// </summary>
            public const string ColumnName11NDataRate20Mhz800Ns = "DataTransferRate_20MHz_800ns";
            public const string ColumnName11NDataRate20Mhz400Ns = "DataTransferRate_20MHz_400ns";
            public const string ColumnName11NDataRate40Mhz800Ns = "DataTransferRate_40MHz_800ns";
            public const string ColumnName11NDataRate40Mhz400Ns = "DataTransferRate_40MHz_400ns";

            /// <summary>
            /// 11n transmit power columns: three 2.4 GHz frequencies for each channel width, and
            /// five 5 GHz frequencies for each width. The 2.4 GHz headers leave out "GHz" while the
            /// 5 GHz headers include it, as in "TransmitPower_20MHz_2.412" against
            /// "TransmitPower_20MHz_5.32GHz".
            /// </summary>
            public const string ColumnName11NTransmissionpower11NTransmitPower20MHz2412 =
                "TransmitPower_20MHz_2.412";
            public const string ColumnName11NTransmissionpower11NTransmitPower20MHz2442 =
                "TransmitPower_20MHz_2.442";
            public const string ColumnName11NTransmissionpower11NTransmitPower20MHz2472 =
                "TransmitPower_20MHz_2.472";
            public const string ColumnName11NTransmissionpower11NTransmitPower40MHz2422 =
                "TransmitPower_40MHz_2.422";
            public const string ColumnName11NTransmissionpower11NTransmitPower40MHz2447 =
                "TransmitPower_40MHz_2.447";
            public const string ColumnName11NTransmissionpower11NTransmitPower40MHz2462 =
                "TransmitPower_40MHz_2.462";
            public const string ColumnName11NTransmissionpower11NTransmitPower20MHz532GHz =
                "TransmitPower_20MHz_5.32GHz";
            public const string ColumnName11NTransmissionpower11NTransmitPower20MHz55GHz =
                "TransmitPower_20MHz_5.5GHz";
            public const string ColumnName11NTransmissionpower11NTransmitPower20MHz56GHz =
                "TransmitPower_20MHz_5.6GHz";
            public const string ColumnName11NTransmissionpower11NTransmitPower20MHz537GHz =
                "TransmitPower_20MHz_5.37GHz";
            public const string ColumnName11NTransmissionpower11NTransmitPower20MHz5825GHz =
                "TransmitPower_20MHz_5.825GHz";
            public const string ColumnName11NTransmissionpower11NTransmitPower40MHz531GHz =
                "TransmitPower_40MHz_5.31GHz";
            public const string ColumnName11NTransmissionpower11NTransmitPower40MHz551GHz =
                "TransmitPower_40MHz_5.51GHz";
            public const string ColumnName11NTransmissionpower11NTransmitPower40MHz559GHz =
                "TransmitPower_40MHz_5.59GHz";
            public const string ColumnName11NTransmissionpower11NTransmitPower40MHz567GHz =
                "TransmitPower_40MHz_5.67GHz";
            public const string ColumnName11NTransmissionpower11NTransmitPower40MHz5795GHz =
                "TransmitPower_40MHz_5.795GHz";

            /// <summary>
            /// One receiver sensitivity column for each combination of band (2.4 or 5 GHz) and
            /// width (20 or 40 MHz).
            /// </summary>
            public const string ColumnName11NReceiverSensitivity24GHz20MHz =
                "ReceiverSensitivity_2.4GHz_20MHz";
            public const string ColumnName11NReceiverSensitivity24GHz40MHz =
                "ReceiverSensitivity_2.4GHz_40MHz";
            public const string ColumnName11NReceiverSensitivity5GHz20MHz =
                "ReceiverSensitivity_5GHz_20MHz";
            public const string ColumnName11NReceiverSensitivity5GHz40MHz =
                "ReceiverSensitivity_5GHz_40MHz";

            /// <summary>
            /// A separate set of transmit power headers with no channel width. The "&lt;=" is part
            /// of each header text, as in "TransmitPower&lt;=5.6", and there is one receiver
            /// sensitivity column rather than four.
            /// </summary>
            public const string ColumnNameTransmitPower2412 = "TransmitPower<=2.412";
            public const string ColumnNameTransmitPower2442 = "TransmitPower<=2.442";
            public const string ColumnNameTransmitPower2472 = "TransmitPower<=2.472";
            public const string ColumnNameTransmitPower5320 = "TransmitPower<=5.32";
            public const string ColumnNameTransmitPower5600 = "TransmitPower<=5.6";
            public const string ColumnNameTransmitPower5700 = "TransmitPower<=5.7";
            public const string ColumnNameTransmitPower5825 = "TransmitPower<=5.825";
            public const string ColumnNameRecieverSensitivity = "ReceiverSensitivity";

            /// <summary>
            /// Short standard codes, unlike the "802.11x" forms in IeeeStandards; "11b" has no
            /// IeeeStandards counterpart.
            /// </summary>
            public const string WlanStandard11A = "11a";
            public const string WlanStandard11B = "11b";
            public const string WlanStandard11G = "11g";
            public const string WlanStandard11N = "11n";

            /// <summary>
            /// Each code is two three-digit model numbers written together: 760 with 720, 770 with
            /// 730, and 780 with 740.
            /// </summary>
            public const string WlanDevice760720 = "760720";
            public const string WlanDevice770730 = "770730";
            public const string WlanDevice780740 = "780740";
            /// <summary>
            /// The first two digits of each model number, such as "72" for SCALANCE_W720.
            /// </summary>
            public const string DeviceId720 = "72";
            public const string DeviceId730 = "73";
            public const string DeviceId740 = "74";
            public const string DeviceId760 = "76";
            public const string DeviceId770 = "77";
            public const string DeviceId780 = "78";
            /// <summary>
            /// A composite format string with two adjacent placeholders and no separator;
            /// formatting it with "11n" and "760720" gives "WlanCardDataRate11n760720".
            /// </summary>
            public const string WlanStandardFileName = "WlanCardDataRate{0}{1}";
        }
    }
}
