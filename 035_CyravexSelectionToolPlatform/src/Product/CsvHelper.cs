/*
 * Maps wireless settings to CSV column names and file names, and loads CSV tables through
 * CsvReader, with paths resolved by ICsvResourceService. The country list and the data-rate tables
 * are held in static caches shared by all callers and guarded by locks, so each file is read at
 * most once per process. For the country list this holds once the read has produced rows.
 * GetCsvContentDataRate first builds a path from the IEEE standard and the mlfb, then reads and
 * caches that file. The column-name helpers choose which columns of such tables a caller reads,
 * and HasAttributes matches rows of the country list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Cyravex.Base.Globalization;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.IO;

namespace Cyravex.SelectionTool.Platform.Product
{
    public static class CsvHelper
    {
        /// <summary>
        /// Static cache for the country list. An empty table means the list is not loaded yet, so a
        /// file that yields no rows is read again on every call.
        /// </summary>
        private static System.Data.DataTable _countryListCache = new System.Data.DataTable();  // Werden die Daten schon einmal importiert, so werden sie hier gehalten


        /// <summary>
        /// Der Spaltename wird auch für die Wifi_Clients benötigt
        /// DO NOT CHANGE!
        /// </summary>
        public static string GetColumnNameByFrequency(long frequency)
        {
            // The thresholds are inclusive upper bounds, tested in ascending order, and the first
            // match wins. Example: 2437 is above 2412 and at most 2442, giving
            // "TransmitPower<=2.442". A value above 5825 falls through to the lowest column.
            if (frequency <= 2412)
            {
                return "TransmitPower<=2.412";
            }
            if (frequency <= 2442)
            {
                return "TransmitPower<=2.442";
            }
            if (frequency <= 2472)
            {
                return "TransmitPower<=2.472";
            }
            if (frequency <= 5320)
            {
                return "TransmitPower<=5.32";
            }
            if (frequency <= 5600)
            {
                return "TransmitPower<=5.6";
            }
            if (frequency <= 5700)
            {
                return "TransmitPower<=5.7";
            }
            if (frequency <= 5825)
            {
                return "TransmitPower<=5.825";
            }
            return "TransmitPower<=2.412";
        }

        public static System.Data.DataTable GetCsvContentCountryList(ICsvResourceService csvResourceService)
        {
            lock (_countryListCache) // Lock Syncronize the access of the Cache
            {
                if (_countryListCache.Rows.Count > 0) return _countryListCache;
                System.Data.DataTable dataTable = new System.Data.DataTable();
                // The rows are merged into a new table, and the field is assigned only after the
                // read completes. A read that throws therefore leaves the cache empty for the next
                // call.
                dataTable.Merge(GetReaderCountryList(csvResourceService).GetCsvContent());
                _countryListCache = dataTable;
                return dataTable;
            }
        }

        public static System.Data.DataTable GetCsvContentDataRate(ICsvResourceService csvResourceService, string iEeeStandard, string mlfb)
        {
            // The path is resolved before the lock and before the standard check. An mlfb shorter
            // than six characters therefore throws here even when the standard is not 802.11.
            string fileNameDataRate = GetFileNameForStandardAndDevice(csvResourceService, iEeeStandard, mlfb);

            lock (DataRateCache)
            {
                // The cache key is the resolved path, so 11b and 11g requests for the same mlfb
                // share one entry.
                if (DataRateCache.ContainsKey(fileNameDataRate)) return DataRateCache[fileNameDataRate];  // return if it is already in the Cache

                // A standard without "802.11" gets a fresh empty table, and that table is not
                // cached.
                if (!iEeeStandard.Contains("802.11"))
                {
                    return new System.Data.DataTable();
                }

                System.Data.DataTable dataTable = GetReaderDataRate(fileNameDataRate).GetCsvContent();
                DataRateCache.Add(fileNameDataRate, dataTable);
                return dataTable;
            }
        }

        /// <summary>
        /// Only the first matching tag counts, checked in the order 11a, 11b, 11g, 11n. A standard
        /// with none of these tags passes an empty name to GetPathOfFile. Example: "802.11n" with
        /// "77" at mlfb characters 4 and 5 gives "WlanCardDataRate11n770730".
        /// </summary>
        private static string GetFileNameForStandardAndDevice(ICsvResourceService csvResourceService, string iEeeStandard, string mlfb)
        {
            string fileName = string.Empty;
            string fileId = GetFileIdForMlfb(mlfb);
            if (iEeeStandard.Contains("11a"))
            {
                fileName = string.Format("WlanCardDataRate{0}{1}", "11a", fileId);
            }
            else if (iEeeStandard.Contains("11b"))
            {
                fileName = string.Format("WlanCardDataRate{0}{1}", "11g", fileId);  // 11b and 11g use the same table
            }
            else if (iEeeStandard.Contains("11g"))
            {
                fileName = string.Format("WlanCardDataRate{0}{1}", "11g", fileId);
            }
            else if (iEeeStandard.Contains("11n"))
            {
                fileName = string.Format("WlanCardDataRate{0}{1}", "11n", fileId);
            }

            fileName = csvResourceService.GetPathOfFile("IndustrialCommunication", fileName);

            return fileName;
        }

        /// <summary>
        /// Gibt bei 07 den Dateinamen für die Dataratetabelle zurück
        /// </summary>
        private static string GetFileIdForMlfb(string mlfb)
        {
            // Reads the two characters at zero-based index 4 and 5, so the mlfb needs at least six
            // characters. Codes are mapped in pairs onto one file id each. Any other code gives an
            // empty id, which leaves the file name without a suffix.
            string am = mlfb.Substring(4, 2);
            switch (am)
            {
                case "76":
                case "72":
                    return "760720";
                case "77":
                case "73":
                    return "770730";
                case "78":
                case "74":
                    return "780740";
                default:
                    return string.Empty;
            }
        }

        public static string GetDataTransferRateColumnName11N(string channelWidth, int? guardInterval)
        {
            // A missing width or guard interval selects the default column. Otherwise only the
            // 20MHz key or either 40MHz key, combined with a guard interval of 800 or 400, is
            // accepted, and anything else throws. Example: 40MHzPlus with 400 gives
            // "DataTransferRate_40MHz_400ns".
            if (string.IsNullOrEmpty(channelWidth) || !guardInterval.HasValue) // Der Standardwert soll gewählt werden.
                return "DataTransferRate";

            if ("WlanDistanceCalculator.Settings.ChannelWidth.20MHz" == channelWidth && 800 == guardInterval)
                return "DataTransferRate_20MHz_800ns";
            if ("WlanDistanceCalculator.Settings.ChannelWidth.20MHz" == channelWidth && 400 == guardInterval)
                return "DataTransferRate_20MHz_400ns";

            if (("WlanDistanceCalculator.Settings.ChannelWidth.40MHzMinus" == channelWidth ||
                 "WlanDistanceCalculator.Settings.ChannelWidth.40MHzPlus" == channelWidth) && 800 == guardInterval)
                return "DataTransferRate_40MHz_800ns";
            if (("WlanDistanceCalculator.Settings.ChannelWidth.40MHzMinus" == channelWidth ||
                 "WlanDistanceCalculator.Settings.ChannelWidth.40MHzPlus" == channelWidth) && 400 == guardInterval)
                return "DataTransferRate_40MHz_400ns";

            throw new System.Exception("DataTransferColumnName11n not found");
        }

        /// <summary>
        /// This is an exact, case-sensitive match. Unlisted standards such as "802.11b" or
        /// "802.11n" give an empty string.
        /// </summary>
        public static string GetFrequencyBandByIeeeStandard(string ieeeStandard)
        {
            switch (ieeeStandard)
            {
                case "802.11a":
                case "802.11na":
                    return "WlanDistanceCalculator.Settings.FrequencyBand.5GHz";
                case "802.11g":
                case "802.11ng":
                    return "WlanDistanceCalculator.Settings.FrequencyBand.3GHz";
                default:
                    return string.Empty;
            }
        }

        public static CsvReader GetReaderCountryList(ICsvResourceService csvResourceService)
        {
            string fileName = "countrylist_SCALANCE";
            fileName = csvResourceService.GetPathOfFile("IndustrialCommunication", fileName);
            return CsvReader.CreateCsvReader(fileName, true, null);
        }

        /// <summary>
        /// Creates a CSV Reader on the Filename.
        /// </summary>
        private static CsvReader GetReaderDataRate(string fileNameDataRate)
        {
            return CsvReader.CreateCsvReader(fileNameDataRate, true, null);
        }

        /// <summary>
        /// 11N Only
        /// Gets the Column Name for the 11N Receiver sensitivity
        /// </summary>
        public static string GetReceiverSensitivityColumnName11N(long frequency, string channelWidth)
        {
            // Frequencies below 5000 select the 2.4GHz columns and all others select the 5GHz
            // ones. Any width other than the 20MHz key, including an unknown one, selects the
            // 40MHz column. Example: 5180 with 40MHzMinus gives "ReceiverSensitivity_5GHz_40MHz".
            if (channelWidth == null)
            {
                throw new System.ArgumentNullException("channelWidth");
            }

            if (frequency < 5000)
            {
                if ("WlanDistanceCalculator.Settings.ChannelWidth.20MHz" == channelWidth)
                    return "ReceiverSensitivity_2.4GHz_20MHz";
                return "ReceiverSensitivity_2.4GHz_40MHz";
            }
            if ("WlanDistanceCalculator.Settings.ChannelWidth.20MHz" == channelWidth)
                return "ReceiverSensitivity_5GHz_20MHz";
            return "ReceiverSensitivity_5GHz_40MHz";
        }

        /// <summary>
        /// Gibt zu der ausgewählten Frequenz und Kanalbreite die Sendeleitung zurück
        /// </summary>
        public static string GetTransmitPowerColumnName11N(long frequency, string channelWidth)
        {
            // Each width branch tests inclusive upper bounds in order and returns the first hit,
            // and the 40MHz bounds differ from the 20MHz ones. A width outside the three keys, or
            // a frequency above the last bound of its branch, reaches the exception. Example: 2437
            // at 40MHzPlus is above 2422 and at most 2447, giving "TransmitPower_40MHz_2.447".
            if ("WlanDistanceCalculator.Settings.ChannelWidth.20MHz" == channelWidth)
            {
                if (frequency <= 2412)
                {
                    return "TransmitPower_20MHz_2.412";
                }
                if (frequency <= 2442)
                {
                    return "TransmitPower_20MHz_2.442";
                }
                if (frequency <= 2472)
                {
                    return "TransmitPower_20MHz_2.472";
                }
                if (frequency <= 5320)
                {
                    return "TransmitPower_20MHz_5.32GHz";
                }
                if (frequency <= 5500)
                {
                    return "TransmitPower_20MHz_5.5GHz";
                }
                if (frequency <= 5600)
                {
                    return "TransmitPower_20MHz_5.6GHz";
                }
                if (frequency <= 5370)
                {
                    return "TransmitPower_20MHz_5.37GHz";
                }
                if (frequency <= 5825)
                {
                    return "TransmitPower_20MHz_5.825GHz";
                }
            }
            if ("WlanDistanceCalculator.Settings.ChannelWidth.40MHzMinus" == channelWidth || "WlanDistanceCalculator.Settings.ChannelWidth.40MHzPlus" == channelWidth)
            {
                if (frequency <= 2422)
                {
                    return "TransmitPower_40MHz_2.422";
                }
                if (frequency <= 2447)
                {
                    return "TransmitPower_40MHz_2.447";
                }
                if (frequency <= 2462)
                {
                    return "TransmitPower_40MHz_2.462";
                }
                if (frequency <= 5310)
                {
                    return "TransmitPower_40MHz_5.31GHz";
                }
                if (frequency <= 5510)
                {
                    return "TransmitPower_40MHz_5.51GHz";
                }
                if (frequency <= 5590)
                {
                    return "TransmitPower_40MHz_5.59GHz";
                }
                if (frequency <= 5670)
                {
                    return "TransmitPower_40MHz_5.67GHz";
                }
                if (frequency <= 5795)
                {
                    return "TransmitPower_40MHz_5.795GHz";
                }
            }
            throw new System.Exception("TransmitPowerColumnName11N not found");
        }

        /// <summary>
        /// Holds data-rate tables keyed by resolved file path, shared by all callers and accessed
        /// only under a lock on the dictionary itself. Entries are never removed.
        /// </summary>
        private static readonly IDictionary<string, System.Data.DataTable> DataRateCache = new Dictionary<string, System.Data.DataTable>();

        /// <summary>
        /// All three fields are compared as strings. The channel is therefore converted to text
        /// with the invariant culture so it matches the CSV content. A null field simply fails to
        /// match.
        /// </summary>
        public static bool HasAttributes(System.Data.DataRow row, string country, string ieeeStandard, int channel)
        {
            return row.Field<string>("COUNTRY") == country && row.Field<string>("MODE") == ieeeStandard &&
                   row.Field<string>("CH") == InvariantCultureConverter.IntToString(channel);
        }

        /// <summary>
        /// This read is not cached, so each call reads the file again. The file comes from the
        /// IdentificationSystems folder, and the enum member name is used as the file name.
        /// </summary>
        public static System.Data.DataTable GetDataTable(ICsvResourceService csvResourceService, IdentDataTypes dataType)
        {
            return CsvReader.CreateCsvReader(csvResourceService.GetPathOfFile("IdentificationSystems", dataType.ToString()), true, null).GetCsvContent();
        }

    }
}
