/*
 * Builds the result-page summary of a WLAN distance configuration with two sides, labelled Client1
 * and Client2, from options already selected in the shared configurator model. The options become
 * DataTables bound to the view, or print objects for printing. The constructor subscribes to model
 * changes. Every change first invokes the ResultRefresh callback. For graph elements whose name is
 * in a fixed list, it then rebuilds the header text and both tables, and each new table raises a
 * property change. Refresh does the same rebuild without filtering. The clients table and the
 * print participants come from two parallel methods that must produce the same seven rows in the
 * same order. Unset options become null or empty cells rather than errors.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using Cyravex.Base.Globalization;
using Cyravex.Base.Locale;
using Cyravex.ComponentModel;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Core;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Printing.ValueObjects;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.ViewModels;
using Cyravex.Units;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ViewModels.Result
{
    /// <summary>
    /// View model for the summary page. It reads option values from Core.Model, formats them with
    /// localized labels and unit symbols, and exposes them through change-notifying properties.
    /// </summary>
    public class SummaryViewModel : PageViewModel
    {
        /// <summary>
        /// Created once from the meta infos and passed to every participant attenuation
        /// calculation, so cable loss uses the same product data as the rest of the summary.
        /// </summary>
        private readonly CableHelper _cableHelper;
        private readonly WlanDistanceConfiguratorMetaInfos _metaInfos;
        private string _headerInfoText;
        /// <summary>
        /// Resolved lazily by the LocaleAppComponent getter; stays null until that getter first
        /// runs.
        /// </summary>
        private ILocaleAppComponent _localeAppComponent;
        /// <summary>
        /// Both tables are replaced by newly built instances, never edited in place, so the
        /// setters' reference check always sees a change and notifies the view.
        /// </summary>
        private DataTable _summaryClientsValues;
        private DataTable _summarySettingValues;

        public SummaryViewModel(IUserSelectionConfiguratorCore core, UserSelectionConfiguratorComposition pageModel,
            WlanDistanceConfiguratorMetaInfos metaInfos) :
            base(core, pageModel, "WlanDistanceConfigurator",
                "/Product.WlanDistanceConfigurator;component/Views/Icons/")
        {
            _metaInfos = metaInfos;
            _cableHelper = new CableHelper(metaInfos);

            // From this point every model change reaches OnModelChanged. This includes changes
            // made before the page is shown.
            Core.Model.ObjectChanged += OnModelChanged;
        }

        public string HeaderInfoText
        {
            get { return _headerInfoText; }
            set
            {
                // String equality stops repeated assignments of the same text from raising
                // PropertyChanged again.
                if (_headerInfoText == value)
                {
                    return;
                }

                _headerInfoText = value;
                RaisePropertyChanged(() => HeaderInfoText);
            }
        }

        public ILocaleAppComponent LocaleAppComponent
        {
            // The first access fetches the component from the service locator and caches it. Later
            // accesses reuse the cached instance.
            get { return _localeAppComponent ?? (_localeAppComponent = ServiceLocation.ServiceLocator.Current.GetInstance<ILocaleAppComponent>()); }
        }

        /// <summary>
        /// Invoked on every model change, before the sender is filtered, so subscribers are
        /// notified even for elements the summary ignores.
        /// </summary>
        public Action ResultRefresh { get; set; }

        public DataTable SummaryClientsValues
        {
            get { return _summaryClientsValues; }
            set
            {
                // DataTable comparison here is by reference. Assigning the same instance is
                // ignored, while any newly built table notifies.
                if (_summaryClientsValues == value)
                {
                    return;
                }

                _summaryClientsValues = value;
                RaisePropertyChanged(() => SummaryClientsValues);
            }
        }

        public DataTable SummarySettingValues
        {
            get { return _summarySettingValues; }
            set
            {
                if (_summarySettingValues == value)
                {
                    return;
                }

                _summarySettingValues = value;
                RaisePropertyChanged(() => SummarySettingValues);
            }
        }

        /// <summary>
        /// Uses the same three localized headers as BuildClientsDataTable. The rows come from the
        /// list-based overload, so the printout and the screen show the same seven properties.
        /// </summary>
        public BuildClientsPrintObject BuildClientsPrintData()
        {
            return new BuildClientsPrintObject
            {
                PropertiesHeader = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Properties"),
                Client1Header = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Client1"),
                Client2Header = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Client2"),
                Participants = GetParticipantValuesForSummary()
            };
        }

        /// <summary>
        /// Columns are named by localized text. The three header texts must differ, because
        /// DataTable rejects duplicate column names with a DuplicateNameException.
        /// </summary>
        public DataTable BuildClientsDataTable()
        {
            var clientsDataTable = new DataTable();
            clientsDataTable.Columns.Add(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Properties"));
            clientsDataTable.Columns.Add(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Client1"));
            clientsDataTable.Columns.Add(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Client2"));
            // The overload fills the passed table and returns that same instance, so reassigning
            // the variable keeps the three columns added above.
            clientsDataTable = GetParticipantValuesForSummary(clientsDataTable);
            return clientsDataTable;
        }

        /// <summary>
        /// Appends seven rows, each holding label, client 1 value and client 2 value, matching the
        /// column order. The row order and contents must stay in step with the parameterless
        /// overload used for printing.
        /// </summary>
        private DataTable GetParticipantValuesForSummary(DataTable summaryTable)
        {
            var device1Mlfb = WlanDistanceStructureHelper.GetDeviceMlfbOption(Core.Model, "DevicePage1");
            var device2Mlfb = WlanDistanceStructureHelper.GetDeviceMlfbOption(Core.Model, "DevicePage2");

            var antenna1Mlfb = WlanDistanceStructureHelper.GetAntennaMlfbOption(Core.Model, "AntennaPage1");
            var antenna2Mlfb = WlanDistanceStructureHelper.GetAntennaMlfbOption(Core.Model, "AntennaPage2");

            // GetAccessoryName yields null when nothing is selected, leaving that cell blank.
            var device1Name = GetAccessoryName(device1Mlfb);
            var device2Name = GetAccessoryName(device2Mlfb);

            var antenna1Name = GetAccessoryName(antenna1Mlfb);
            var antenna2Name = GetAccessoryName(antenna2Mlfb);

            // A single data rate is read from the model and written to both client columns.
            var dataRate = GetSummaryDataRateText();

            var transmitPowerAttenuation1 =
                GetSummaryTransmitPowerAttenuationText("DevicePage1");

            var transmitPowerAttenuation2 =
                GetSummaryTransmitPowerAttenuationText("DevicePage2");

            var signalStrength1 = GetSummarySignalStrengthText("DevicePage1");
            var signalStrength2 = GetSummarySignalStrengthText("DevicePage2");

            var participantAttenuation1 = GetSummaryParticipantAttenuationText("DevicePage1");
            var participantAttenuation2 = GetSummaryParticipantAttenuationText("DevicePage2");

            var antennaGain1 = GetSummaryAntennaAntennaGain("AntennaPage1");
            var antennaGain2 = GetSummaryAntennaAntennaGain("AntennaPage2");

            summaryTable.Rows.Add(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Device"), device1Name, device2Name);
            summaryTable.Rows.Add(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Antenna"), antenna1Name, antenna2Name);
            summaryTable.Rows.Add(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.DataRate"), dataRate, dataRate);
            summaryTable.Rows.Add(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.TransmitPowerAttenuation"), transmitPowerAttenuation1, transmitPowerAttenuation2);
            summaryTable.Rows.Add(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.SignalStrength"), signalStrength1, signalStrength2);
            summaryTable.Rows.Add(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.LossThroughConnection"), participantAttenuation1, participantAttenuation2);
            summaryTable.Rows.Add(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.AntennaGain"), antennaGain1, antennaGain2);

            return summaryTable;
        }

        /// <summary>
        /// Seven unnamed columns receive default names from DataTable. Their count must equal the
        /// length of the array from GetSettingsValues4Summary, and that array fills the single row.
        /// </summary>
        public DataTable BuildSettingsDataTable()
        {
            var settingsDataTable = new DataTable();
            settingsDataTable.Columns.Add();
            settingsDataTable.Columns.Add();
            settingsDataTable.Columns.Add();
            settingsDataTable.Columns.Add();
            settingsDataTable.Columns.Add();
            settingsDataTable.Columns.Add();
            settingsDataTable.Columns.Add();
            settingsDataTable.Rows.Add(GetSettingsValues4Summary());
            return settingsDataTable;
        }

        /// <summary>
        /// Returns null when the option is missing or has no value. Otherwise it returns the
        /// article text for the current culture, a line break, then the raw option value. For
        /// example, article text "Access Point" with value "X1" gives "Access Point" and "X1" on
        /// two lines.
        /// </summary>
        private string GetAccessoryName(UserSelectionConfiguratorOptionalString mlfbOption)
        {
            if (null == mlfbOption || !mlfbOption.HasValue)
            {
                return null;
            }

            var deviceName = _metaInfos.ProductService.GetArticleText(mlfbOption.Value, LocaleAppComponent.CurrentCulture, null);
            return string.Format("{0}{1}{2}", deviceName, Environment.NewLine, mlfbOption.Value);
        }

        /// <summary>
        /// Same lookups and formatting as the DataTable overload. It returns value objects instead,
        /// so print code gets the identical seven rows: device, antenna, data rate, transmit power
        /// attenuation, signal strength, connection loss and antenna gain.
        /// </summary>
        private IEnumerable<ParticipantValueObject> GetParticipantValuesForSummary()
        {
            var device1Mlfb = WlanDistanceStructureHelper.GetDeviceMlfbOption(Core.Model, "DevicePage1");
            var device2Mlfb = WlanDistanceStructureHelper.GetDeviceMlfbOption(Core.Model, "DevicePage2");
            var antenna1Mlfb = WlanDistanceStructureHelper.GetAntennaMlfbOption(Core.Model, "AntennaPage1");
            var antenna2Mlfb = WlanDistanceStructureHelper.GetAntennaMlfbOption(Core.Model, "AntennaPage2");

            var device1Name = GetAccessoryName(device1Mlfb);
            var device2Name = GetAccessoryName(device2Mlfb);
            var antenna1Name = GetAccessoryName(antenna1Mlfb);
            var antenna2Name = GetAccessoryName(antenna2Mlfb);

            var dataRate = GetSummaryDataRateText();

            var transmitPowerAttenuation1 = GetSummaryTransmitPowerAttenuationText("DevicePage1");
            var transmitPowerAttenuation2 = GetSummaryTransmitPowerAttenuationText("DevicePage2");

            var signalStrength1 = GetSummarySignalStrengthText("DevicePage1");
            var signalStrength2 = GetSummarySignalStrengthText("DevicePage2");

            var participantAttenuation1 = GetSummaryParticipantAttenuationText("DevicePage1");
            var participantAttenuation2 = GetSummaryParticipantAttenuationText("DevicePage2");

            var antennaGain1 = GetSummaryAntennaAntennaGain("AntennaPage1");
            var antennaGain2 = GetSummaryAntennaAntennaGain("AntennaPage2");

            var participants = new List<ParticipantValueObject>
            {
                new ParticipantValueObject(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Device"), device1Name, device2Name),
                new ParticipantValueObject(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Antenna"), antenna1Name, antenna2Name),
                new ParticipantValueObject(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.DataRate"), dataRate, dataRate),
                new ParticipantValueObject(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.TransmitPowerAttenuation"), transmitPowerAttenuation1, transmitPowerAttenuation2),
                new ParticipantValueObject(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.SignalStrength"), signalStrength1, signalStrength2),
                new ParticipantValueObject(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.LossThroughConnection"), participantAttenuation1, participantAttenuation2),
                new ParticipantValueObject(Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.AntennaGain"), antennaGain1, antennaGain2)
            };

            return participants;
        }

        /// <summary>
        /// Unlike the table version, headers and values are kept in separate fields. Country, IEEE
        /// standard and channel pass the raw option values, Profinet passes its localized value,
        /// and channel width and guard interval fall back to an empty string when unset.
        /// </summary>
        public SummaryPrintObject GetSettingsValueForSummaryPrinting()
        {
            var countryOption = WlanDistanceStructureHelper.GetCountryOption(Core.Model);
            var ieeeStandardOption = WlanDistanceStructureHelper.GetIeeeStandardOption(Core.Model);
            var wlanChannelOption = WlanDistanceStructureHelper.GetWlanChannelOption(Core.Model);
            var profiNetOption = WlanDistanceStructureHelper.GetProfiNetOption(Core.Model);
            var channelWidthOption = WlanDistanceStructureHelper.GetChannelWidthOption(Core.Model);
            var guardIntervallOption = WlanDistanceStructureHelper.GetGuardIntervallOption(Core.Model);

            return new SummaryPrintObject
            {
                CountryHeader = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Settings.Country"),
                Country = countryOption.Value,
                DefaultWlanHeader = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Settings.DefaultWlan"),
                DefaultWlan = ieeeStandardOption.Value,
                ChannelHeader = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Settings.Channel"),
                Channel = wlanChannelOption.Value,
                ProfinetHeader = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Settings.Profinet"),
                Profinet = Core.TextAppComponent.GetText(profiNetOption.Value),
                ChannelWidthHeader = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.ChannelWidth"),
                ChannelWidth = channelWidthOption.HasValue
                    ? Core.TextAppComponent.GetText(channelWidthOption.Value)
                    : string.Empty,
                GuardIntervalHeader = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.GuardIntervall"),
                GuardInterval = guardIntervallOption.HasValue
                    ? Core.TextAppComponent.GetText(guardIntervallOption.Value)
                    : string.Empty
            };
        }

        /// <summary>
        /// Builds the seven cells of the settings row. The first cell is the localized "Settings"
        /// caption. Each later cell holds "label value", or a helper-formatted text for the IEEE
        /// standard and channel, or stays empty when its option is unset.
        /// </summary>
        private object[] GetSettingsValues4Summary()
        {
            var countryOption = WlanDistanceStructureHelper.GetCountryOption(Core.Model);
            var ieeeStandardOption = WlanDistanceStructureHelper.GetIeeeStandardOption(Core.Model);
            var wlanChannelOption = WlanDistanceStructureHelper.GetWlanChannelOption(Core.Model);
            var profiNetOption = WlanDistanceStructureHelper.GetProfiNetOption(Core.Model);
            var channelWidthOption = WlanDistanceStructureHelper.GetChannelWidthOption(Core.Model);
            var guardIntervallOption = WlanDistanceStructureHelper.GetGuardIntervallOption(Core.Model);

            // Empty-string defaults make unset options appear as blank cells rather than null.
            string country = string.Empty;
            string ieeeStandard = string.Empty;
            string wlanChannel = string.Empty;
            string profiNet = string.Empty;
            string channelWidth = string.Empty;
            string guardIntervall = string.Empty;

            if (countryOption.HasValue)
            {
                // For a label L and value V the cell reads "L V", with one space between them.
                country = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Settings.Country") +
                 " " + countryOption.Value;
            }

            if (ieeeStandardOption.HasValue)
            {
                ieeeStandard = WlanDistanceConfigurationHelper.GetIeeeStandardText(ieeeStandardOption.Value,
                    Core.TextAppComponent);
            }

            if (wlanChannelOption.HasValue)
            {
                // The channel text also depends on the product service and the whole model, not
                // only on the channel value.
                wlanChannel = WlanDistanceConfigurationHelper.GetWlanChannelText(wlanChannelOption.Value,
                    _metaInfos.ProductService, Core.Model, Core.TextAppComponent);
            }

            if (profiNetOption.HasValue)
            {
                profiNet = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Settings.Profinet") + " " +
                           Core.TextAppComponent.GetText(profiNetOption.Value);
            }

            // Channel width and guard interval values are treated as text keys and localized,
            // unlike country, whose value is shown as is.
            if(channelWidthOption.HasValue)
            {
                channelWidth = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.ChannelWidth") + " " +
                           Core.TextAppComponent.GetText(channelWidthOption.Value);
            }

            if (guardIntervallOption.HasValue)
            {
                guardIntervall = Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.GuardIntervall") + " " +
                           Core.TextAppComponent.GetText(guardIntervallOption.Value);
            }

            return new object[]
            {
                Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.Settings"),
                country,
                ieeeStandard,
                wlanChannel,
                profiNet,
                channelWidth,
                guardIntervall
            };
        }

        /// <summary>
        /// Returns null for an empty page name or when no gain can be determined. Otherwise it
        /// returns the gain, a space, then the localized dBi symbol, so a gain of 5 gives "5 " plus
        /// that symbol.
        /// </summary>
        private string GetSummaryAntennaAntennaGain(string antennaPageName)
        {
            if (string.IsNullOrEmpty(antennaPageName))
            {
                return null;
            }

            var antennaGain = WlanDistanceConfigurationHelper.GetAntennaGain(Core.Model,
                _metaInfos.ProductService, antennaPageName);

            if (antennaGain == null)
            {
                return null;
            }

            return antennaGain + " " + Core.TextAppComponent.GetText(Unit.DecibelIsotropic.Symbol);
        }

        /// <summary>
        /// Returns null when the option is missing, unset, empty, or parses to zero. The value is
        /// parsed only to test for zero and is shown as the original string. For example, "54"
        /// becomes "54 " plus the localized Mbit/s symbol, while "0" gives a blank cell.
        /// </summary>
        private string GetSummaryDataRateText()
        {
            var selectedDataRateOption = WlanDistanceStructureHelper.GetDataRateOption(Core.Model);

            if (null == selectedDataRateOption || !selectedDataRateOption.HasValue)
            {
                return null;
            }

            if (!string.IsNullOrEmpty(selectedDataRateOption.Value) &&
                !Equals(InvariantCultureConverter.StringToDouble(selectedDataRateOption.Value), 0d))
            {
                return selectedDataRateOption.Value + " " + Core.TextAppComponent.GetText(Unit.MegaBitPerSecond.Symbol);
            }

            return null;
        }

        /// <summary>
        /// Returns the total loss of the named participant's connection in dB, computed by the
        /// configuration helper with the shared cable helper.
        /// </summary>
        private string GetSummaryParticipantAttenuationText(string participantName)
        {
            if (string.IsNullOrEmpty(participantName))
            {
                return null;
            }

            var totalAttenuation = WlanDistanceConfigurationHelper.GetParticipantAttenuation(Core.Model,
                _metaInfos.ProductService, _cableHelper, participantName);

            // An exact zero is shown as a blank cell. Any non-zero value, however small, is
            // printed.
            if (0d == totalAttenuation)
            {
                return null;
            }

            // The double is concatenated with default formatting, so the decimal separator follows
            // the current culture. For example, 2.5 becomes "2.5 dB" or "2,5 dB".
            return totalAttenuation + " " + Core.TextAppComponent.GetText(Unit.Decibel.Symbol);
        }

        /// <summary>
        /// Two further print rows: the antenna count, and a combined panel feedthrough and
        /// lightning protection text. When the lightning protection option is visible, the text is
        /// the localized feedthrough value, "/", then the localized protection value. Otherwise it
        /// is the "antenna directly connected" text. The choice depends only on whether lightning
        /// protection is visible.
        /// </summary>
        public IEnumerable<ParticipantValueObject> GetSummaryParticipantsTableExtended()
        {
            var antennaAmount1 = WlanDistanceStructureHelper.GetAntennaAmountOption(Core.Model, "AntennaPage1");
            var antennaAmount2 = WlanDistanceStructureHelper.GetAntennaAmountOption(Core.Model, "AntennaPage2");
            var lightningProtection1 = WlanDistanceStructureHelper.GetLightningProtectionOption(Core.Model, "AntennaPage1");
            var lightningProtection2 = WlanDistanceStructureHelper.GetLightningProtectionOption(Core.Model, "AntennaPage2");
            var panelFeedthrough1 = WlanDistanceStructureHelper.GetPanelFeedthroughOption(Core.Model, "AntennaPage1");
            var panelFeedthrough2 = WlanDistanceStructureHelper.GetPanelFeedthroughOption(Core.Model, "AntennaPage2");

            var lightningProtectionText1 = lightningProtection1.Visible
                ? Core.TextAppComponent.GetText(panelFeedthrough1.Value.ToString()) + "/" + Core.TextAppComponent.GetText(lightningProtection1.Value.ToString())
                : Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.AntennaDirectConnected");

            var lightningProtectionText2 = lightningProtection2.Visible
                ? Core.TextAppComponent.GetText(panelFeedthrough2.Value.ToString()) + "/" + Core.TextAppComponent.GetText(lightningProtection2.Value.ToString())
                : Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.AntennaDirectConnected");

            return new List<ParticipantValueObject>
            {
                new ParticipantValueObject(
                    Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.AmountAntenna"),
                    antennaAmount1.Value, antennaAmount2.Value),

                new ParticipantValueObject(
                    Core.TextAppComponent.GetText("WlanDistanceCalculator.Summary.PanelFeedthroughAndLightningProtection"),
                    lightningProtectionText1,
                    lightningProtectionText2)
            };
        }

        /// <summary>
        /// Returns null for an empty name or an unset option. Otherwise it returns the selected
        /// value followed by the localized dBm symbol.
        /// </summary>
        private string GetSummarySignalStrengthText(string participantName)
        {
            if (string.IsNullOrEmpty(participantName))
            {
                return null;
            }

            var selectedSignalStrengthOption = WlanDistanceStructureHelper.GetSignalStrengthOption(Core.Model, participantName);

            if (null == selectedSignalStrengthOption || !selectedSignalStrengthOption.HasValue)
            {
                return null;
            }

            return selectedSignalStrengthOption.Value + " " + Core.TextAppComponent.GetText(Unit.DecibelMilliWatt.Symbol);
        }

        /// <summary>
        /// Same pattern as the signal strength text, but with the decibel symbol.
        /// </summary>
        private string GetSummaryTransmitPowerAttenuationText(string participantName)
        {
            if (string.IsNullOrEmpty(participantName))
            {
                return null;
            }

            var selectedTransmitPowerAttenuationOption = WlanDistanceStructureHelper.GetTransmitPowerAttenuationOption(Core.Model, participantName);

            if (null == selectedTransmitPowerAttenuationOption || !selectedTransmitPowerAttenuationOption.HasValue)
            {
                return null;
            }

            return selectedTransmitPowerAttenuationOption.Value + " " + Core.TextAppComponent.GetText(Unit.Decibel.Symbol);
        }

        /// <summary>
        /// Names of model graph elements whose changes affect the summary. Any new option shown in
        /// the summary must be added here, or its changes will not rebuild the tables until Refresh
        /// runs.
        /// </summary>
        private static bool NeedToUpdate(string senderName)
        {
            return senderName == "LightningProtection"
                   || senderName == "PanelFeedthrough"
                   || senderName == "AntennaAmount"
                   || senderName == "AntennaMlfb"
                   || senderName == "CableAccessPointToAntenna"
                   || senderName == "CableAccessPointToLightningProtection"
                   || senderName == "CableAccessPointToPanelFeedthrough"
                   || senderName == "CableLightningProtectionToAntenna"
                   || senderName == "CablePanelFeedthroughToAntenna"
                   || senderName == "CablePanelFeedthroughToLightningProtection"
                   || senderName == "DataRate"
                   || senderName == "DeviceMlfb"
                   || senderName == "SignalStrength"
                   || senderName == "TransmitPowerAttenuation"
                   || senderName == "Country"
                   || senderName == "IeeeStandard"
                   || senderName == "WlanChannel"
                   || senderName == "ProfiNet"
                   || senderName == "GuardIntervall"
                   || senderName == "ChannelWidth";
        }

        /// <summary>
        /// Order: the external callback fires first for every change. Senders that are not graph
        /// elements, or whose names are not listed, stop before the rebuild.
        /// </summary>
        private void OnModelChanged(object sender, ObjectChangedEventArgs e)
        {
            if (null != ResultRefresh)
            {
                ResultRefresh.Invoke();
            }

            if (!(sender is Graph.GraphElement))
            {
                return;
            }

            if (!NeedToUpdate(((Graph.GraphElement)sender).Name))
            {
                return;
            }

            // The header is reset first. Then both tables are rebuilt from the current model, and
            // their setters raise notifications because the instances are new.
            SetHeaderInfoText();
            SummarySettingValues = BuildSettingsDataTable();
            SummaryClientsValues = BuildClientsDataTable();
        }

        /// <summary>
        /// Performs the base refresh, then rebuilds everything without checking which element
        /// changed.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            SetHeaderInfoText();
            SummarySettingValues = BuildSettingsDataTable();
            SummaryClientsValues = BuildClientsDataTable();
        }

        /// <summary>
        /// The header is always set to an empty string. Only the first call, which replaces the
        /// initial null, raises a notification.
        /// </summary>
        private void SetHeaderInfoText()
        {
            HeaderInfoText = string.Empty;
        }
    }
}
