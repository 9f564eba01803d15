using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Cyravex.Base.Services;
using Cyravex.Business.ProductDefinition.Helper.Ipc;
using Cyravex.Business.ProductDefinition.Model;
using Cyravex.Business.ProductDefinition.Model.Structure;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ServiceLocation;

namespace Cyravex.SelectionTool.Platform.Product
{
    /// <summary>
    /// The WLAN radio data and the identification system tables of the product service, read
    /// from the CSV files of the data folder (see CsvHelper), and the IPC answers of the IPC
    /// service.
    /// </summary>
    public partial class XmlProductService
    {
        /// <summary>
        /// Columns of the country list: one row per country, standard and channel, with the
        /// channel's frequency in MHz, a channel width, and one EIRP limit column per article group
        /// of the WLAN devices.
        /// </summary>
        private const string CountryColumn = "COUNTRY";
        private const string ModeColumn = "MODE";
        private const string ChannelColumn = "CH";
        private const string FrequencyColumn = "FREQUENCY";
        private const string ChannelWidthColumn = "CHANNELWIDTH";

        /// <summary>
        /// Columns of the data rate tables besides those CsvHelper names: the number of antennas
        /// (802.11n) and the receiver sensitivity of the other standards.
        /// </summary>
        private const string AntennasColumn = "ANTENNAS";
        private const string ReceiverSensitivityColumn = "ReceiverSensitivity";
        private const string DataTransferRateColumn = "DataTransferRate";

        private IIpcService _ipcService;

        private IIpcService IpcService => _ipcService ?? (_ipcService = ServiceLocator.Current.GetInstance<IIpcService>());

        #region WLAN

        private IEnumerable<DataRow> CountryRows => CsvHelper.GetCsvContentCountryList(_csvResourceService).Rows.Cast<DataRow>();

        private DataRow GetChannelRow(string country, string ieeeStandard, int wlanChannel)
        {
            return CountryRows.FirstOrDefault(row => CsvHelper.HasAttributes(row, country, ieeeStandard, wlanChannel));
        }

        private static bool Is11N(string ieeeStandard)
        {
            return ieeeStandard.Contains("11n");
        }

        private static double ToDouble(object value)
        {
            // The tables write decimals with a comma.
            return double.Parse(Convert.ToString(value, CultureInfo.InvariantCulture).Replace(',', '.'), CultureInfo.InvariantCulture);
        }

        private DataRow GetDataRateRow(string iEeeStandard, string dataRate, string channelWidth, string mlfb, int? guardInterval)
        {
            var column = Is11N(iEeeStandard) ? CsvHelper.GetDataTransferRateColumnName11N(channelWidth, guardInterval) : DataTransferRateColumn;
            return CsvHelper.GetCsvContentDataRate(_csvResourceService, iEeeStandard, mlfb).Rows.Cast<DataRow>().First(row => row.Field<string>(column) == dataRate);
        }

        public IEnumerable<int> GetChannelList(string country, string ieeeStandard)
        {
            return CountryRows.Where(row => row.Field<string>(CountryColumn) == country && row.Field<string>(ModeColumn) == ieeeStandard)
                              .Select(row => int.Parse(row.Field<string>(ChannelColumn), CultureInfo.InvariantCulture)).Distinct().ToList();
        }

        public IEnumerable<string> GetChannelWidthList(string country, string ieeeStandard, int wlanChannel)
        {
            return CountryRows.Where(row => CsvHelper.HasAttributes(row, country, ieeeStandard, wlanChannel)).Select(row => row.Field<string>(ChannelWidthColumn)).Distinct().ToList();
        }

        public IEnumerable<string> GetCountryList()
        {
            return CountryRows.Select(row => row.Field<string>(CountryColumn)).Distinct().ToList();
        }

        /// <summary>
        /// The data rates of the standard for the device; 802.11n rates depend on the channel
        /// width, the guard interval and the number of antennas.
        /// </summary>
        public IEnumerable<string> GetDataRateList(string iEeeStandard, string channelWidth, int? guardInterval, string antennaAmount, string mlfb)
        {
            var rows = CsvHelper.GetCsvContentDataRate(_csvResourceService, iEeeStandard, mlfb).Rows.Cast<DataRow>();
            if (!Is11N(iEeeStandard))
            {
                return rows.Select(row => row.Field<string>(DataTransferRateColumn)).Where(rate => !string.IsNullOrEmpty(rate)).Distinct().ToList();
            }

            var column = CsvHelper.GetDataTransferRateColumnName11N(channelWidth, guardInterval);
            return rows.Where(row => row.Field<string>(AntennasColumn) == antennaAmount).Select(row => row.Field<string>(column)).Where(rate => !string.IsNullOrEmpty(rate)).Distinct().ToList();
        }

        /// <summary>
        /// The EIRP limit of the channel for the first of the device's article groups the country
        /// list has a column for.
        /// </summary>
        public int GetDbm(List<string> typeOfWlanDevice, string country, string ieeeStandard, int wlanChannel)
        {
            var row = GetChannelRow(country, ieeeStandard, wlanChannel);
            var group = typeOfWlanDevice.First(name => row.Table.Columns.Contains(name));
            return (int)Math.Round(ToDouble(row[group]));
        }

        public int GetFrequencyOfChannel(string country, string iEeeStandard, int wlanChannel)
        {
            return int.Parse(GetChannelRow(country, iEeeStandard, wlanChannel).Field<string>(FrequencyColumn), CultureInfo.InvariantCulture);
        }

        public IList<string> GetIeeeStandardList(string country)
        {
            return CountryRows.Where(row => row.Field<string>(CountryColumn) == country).Select(row => row.Field<string>(ModeColumn)).Distinct().ToList();
        }

        public double GetRecieverSensitivity(string iEeeStandard, string dataRate, long frequency, string channelWidth, string mlfb, int? guardInterval)
        {
            var row = GetDataRateRow(iEeeStandard, dataRate, channelWidth, mlfb, guardInterval);
            return ToDouble(row[Is11N(iEeeStandard) ? CsvHelper.GetReceiverSensitivityColumnName11N(frequency, channelWidth) : ReceiverSensitivityColumn]);
        }

        public double GetTransmitpowerSingle(string country, string iEeeStandard, int wlanChannel, string dataRate, string channelWidth, string mlfb, int? guardInterval)
        {
            long frequency = GetFrequencyOfChannel(country, iEeeStandard, wlanChannel);
            var row = GetDataRateRow(iEeeStandard, dataRate, channelWidth, mlfb, guardInterval);
            return ToDouble(row[Is11N(iEeeStandard) ? CsvHelper.GetTransmitPowerColumnName11N(frequency, channelWidth) : CsvHelper.GetColumnNameByFrequency(frequency)]);
        }

        #endregion

        public DataTable GetIdentData(IdentDataTypes dataType)
        {
            return CsvHelper.GetDataTable(_csvResourceService, dataType);
        }

        #region IPC

        /// <summary>
        /// Configured IPC order numbers are not in the catalogue: an order number is an IPC when
        /// the options of one IPC type can be preselected from it.
        /// </summary>
        public bool IsIpc(string mlfb)
        {
            var ipcStructure = IpcService.GetIpcFamilyStructure(useCache: true);
            var product = IpcService.GetIpcTypes(ipcStructure).Select(ipcType => IpcService.GetIpcTypeStructure(ipcType.Name, useCache: true))
                                    .FirstOrDefault(ipcTypeStructure => IpcService.PreSelectIpcOptions(ipcTypeStructure, mlfb, false));
            return product != null && IpcService.PreSelectIpcOptions(product, mlfb, true);
        }

        public string GetMlfbByIpcDeviceType(string deviceTypeId)
        {
            if (string.IsNullOrEmpty(deviceTypeId))
            {
                throw new XmlProductServiceException("deviceTypeId not set");
            }

            return IpcHelper.GetCurrentIpcConfigurationAsMlfb(IpcService.GetIpcTypeStructure(deviceTypeId) as IProductDefinitionGraph);
        }

        /// <summary>
        /// The values of the selected IPC options, one a line.
        /// </summary>
        public string GetSelectedIpcOptions(string id)
        {
            var ipcOptions = IpcService.GetIpcOptions(IpcService.GetIpcTypeStructure(id));
            var text = string.Empty;
            foreach (var ipcOption in ipcOptions)
            {
                var selectedOption = ipcOption.Value.SingleOrDefault(option => option is OptionListValue && ((OptionListValue)option).Selected);
                if (selectedOption != null)
                {
                    text = text + Environment.NewLine + selectedOption.GetProperty("Value");
                }
            }

            return text;
        }

        #endregion
    }
}
