/*
 * Reads options from the WLAN distance configurator's user-selection graph and turns them into
 * completion states. Settings options are read straight from "SettingsPage". Antenna, device and
 * stretch options are found by taking "GraphicsPage", then the named child composition, then the
 * named option inside it. The completion checks build on each other: antenna completion uses the
 * participant status of the matching device page, and participant status uses settings completion.
 * Every method is static and reads only the graph and names it is given, so no state is kept
 * between calls.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Specific.WlanDistanceConfigurator;
using Cyravex.Graph;
using Cyravex.SelectionTool.Product.WlanDistanceConfigurator.ValueObjects;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.Helper
{
    internal static class WlanDistanceStructureHelper
    {
        /// <summary>
        /// Returns one option for each name from GetAllCableOptionNames, in that order. ToList runs
        /// every lookup at once, so the result does not look the options up again each time it is
        /// enumerated. If the child is not a composition, the `as` cast passes null to
        /// GetChildString.
        /// </summary>
        public static IEnumerable<UserSelectionConfiguratorOptionalString> GetAllCableOptions(IGraph model, string pageName)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorBusinessObject antennaPage = UserSelectionConfiguratorHelper.GetChild(model, page, pageName);

            return
                WlanDistanceConfigurator.WlanDistanceStructureNames.AntennaPage.GetAllCableOptionNames()
                    .Select(
                        cableOptionName =>
                            UserSelectionStructureHelper.GetChildString(model, antennaPage as UserSelectionConfiguratorComposition, cableOptionName)).ToList();
        }

        /// <summary>
        /// Reads the "AntennaAmount" string on the given antenna page; GetAntennaCompleted needs it
        /// together with the antenna MLFB.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetAntennaAmountOption(Graph.IGraph model, string pageName)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorComposition antennaPage = UserSelectionConfiguratorHelper.GetChild(model, page, pageName) as UserSelectionConfiguratorComposition;

            return UserSelectionStructureHelper.GetChildString(model, antennaPage, "AntennaAmount");
        }

        /// <summary>
        /// An antenna page counts as complete when an antenna source is known and every visible
        /// cable option is filled in. The matching device page must also not be in the Error state.
        /// The product service supplies both internal-antenna checks.
        /// </summary>
        public static bool GetAntennaCompleted(Graph.IGraph model, IProductService productservice, string pageName)
        {
            UserSelectionConfiguratorOptionalString antennaOption = GetAntennaMlfbOption(model, pageName);
            UserSelectionConfiguratorOptionalString countOption = GetAntennaAmountOption(model, pageName);

            // Only "AntennaPage1" maps to "DevicePage1"; every other name, including an unexpected
            // one, maps to "DevicePage2".
            string devicePageName = pageName == "AntennaPage1" ? "DevicePage1" : "DevicePage2";
            int internalAntennaCount = WlanDistanceCalculatorHelper.GetInternalAntennaCount(productservice, devicePageName);

            UserSelectionConfiguratorOptionalString deviceOption = GetDeviceMlfbOption(model, devicePageName);
            // Because of the short-circuit, IsAntennaInternal is called only once a device MLFB
            // has been chosen.
            bool hasInternalAntenna = deviceOption.HasValue && WlanDistanceConfigurationHelper.IsAntennaInternal(productservice, deviceOption.Value);

            // && binds tighter than ||, so any one of three sources is enough: antenna and amount
            // both set, a non-zero internal antenna count, or a device with an internal antenna.
            // For example, with neither antenna nor amount set but an internal count of 2, this is
            // true.
            bool completed = (antennaOption.HasValue && countOption.HasValue || internalAntennaCount != 0) || hasInternalAntenna;

            // This overrides every source above, including internal antennas: a single visible
            // cable option without a value makes the page incomplete. Hidden cable options are
            // ignored.
            if (WlanDistanceStructureHelper.GetAllCableOptions(model, pageName).Any(cableOption => cableOption.Visible && !cableOption.HasValue))
            {
                completed = false;
            }

            // Only Error blocks completion here. A Warning, meaning a device with no transmit
            // power attenuation, still lets the antenna page count as complete.
            if (completed && GetParticipantCompleted(model, devicePageName) == ErrorStatus.Error)
            {
                return false;
            }

            return completed;
        }

        /// <summary>
        /// Reads the "AntennaMlfb" string on the given antenna page; GetAntennaCompleted treats it
        /// as one half of an explicit antenna choice.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetAntennaMlfbOption(Graph.IGraph model, string pageName)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorComposition antennaPage = UserSelectionConfiguratorHelper.GetChild(model, page, pageName) as UserSelectionConfiguratorComposition;

            return UserSelectionStructureHelper.GetChildString(model, antennaPage, "AntennaMlfb");
        }

        /// <summary>
        /// This flag sits directly on "GraphicsPage" rather than on one of its child pages.
        /// </summary>
        public static UserSelectionConfiguratorOptionalBool GetAssumeCurrentConfigurationOption(Graph.IGraph model)
        {
            return UserSelectionStructureHelper.GetBoolOnPage(model, "GraphicsPage", "AssumeCurrentConfiguration");
        }

        /// <summary>
        /// Gets a single cable option by name with the same lookup GetAllCableOptions uses for each
        /// name.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetCableOption(Graph.IGraph model, string pageName, string optionName)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorBusinessObject antennaPage = UserSelectionConfiguratorHelper.GetChild(model, page, pageName);

            return UserSelectionStructureHelper.GetChildString(model, antennaPage as UserSelectionConfiguratorComposition, optionName);
        }

        public static UserSelectionConfiguratorOptionalString GetChannelWidthOption(Graph.IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "SettingsPage", "ChannelWidth");
        }

        /// <summary>
        /// Kept as an option separate from "Country"; GetSettingsCompleted checks only "Country",
        /// not this one.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetCountryIsoOption(Graph.IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "SettingsPage", "InternalCountryIso");
        }

        public static UserSelectionConfiguratorOptionalString GetCountryOption(Graph.IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "SettingsPage", "Country");
        }

        /// <summary>
        /// Data rate is stored on the "WlanStretchPage" child, and GetStretchCompleted requires it.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetDataRateOption(Graph.IGraph model)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorBusinessObject wlanStretchPage = UserSelectionConfiguratorHelper.GetChild(model, page, "WlanStretchPage");

            return UserSelectionStructureHelper.GetChildString(model, wlanStretchPage as UserSelectionConfiguratorComposition, "DataRate");
        }

        /// <summary>
        /// Here pageName is a device page such as "DevicePage1", which is the form
        /// GetAntennaCompleted passes in.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetDeviceMlfbOption(Graph.IGraph model, string pageName)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorComposition device = UserSelectionConfiguratorHelper.GetChild(model, page, pageName) as UserSelectionConfiguratorComposition;

            return UserSelectionStructureHelper.GetChildString(model, device, "DeviceMlfb");
        }

        public static UserSelectionConfiguratorOptionalString GetFreeSpaceLossOption(Graph.IGraph model)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorBusinessObject wlanStretchPage = UserSelectionConfiguratorHelper.GetChild(model, page, "WlanStretchPage");

            return UserSelectionStructureHelper.GetChildString(model, wlanStretchPage as UserSelectionConfiguratorComposition, "FreeSpaceLoss");
        }

        public static UserSelectionConfiguratorOptionalString GetGuardIntervallOption(Graph.IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "SettingsPage", "GuardIntervall");
        }

        public static UserSelectionConfiguratorOptionalString GetIeeeStandardOption(Graph.IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "SettingsPage", "IeeeStandard");
        }

        /// <summary>
        /// Gives a nullable-style bool for the "LightningProtection" flag on the named antenna
        /// page.
        /// </summary>
        public static UserSelectionConfiguratorOptionalBool GetLightningProtectionOption(IGraph model, string pageName)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorComposition antennaPage = UserSelectionConfiguratorHelper.GetChild(model, page, pageName) as UserSelectionConfiguratorComposition;

            return UserSelectionStructureHelper.GetChildBool(model, antennaPage, "LightningProtection");
        }

        /// <summary>
        /// Same lookup as the lightning protection flag, for the "PanelFeedthrough" flag.
        /// </summary>
        public static UserSelectionConfiguratorOptionalBool GetPanelFeedthroughOption(IGraph model, string pageName)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorComposition antennaPage = UserSelectionConfiguratorHelper.GetChild(model, page, pageName) as UserSelectionConfiguratorComposition;

            return UserSelectionStructureHelper.GetChildBool(model, antennaPage, "PanelFeedthrough");
        }

        /// <summary>
        /// Gives a device page one of three states. It is Ok when the device MLFB, the transmit
        /// power attenuation and the settings are all set. It is Warning when only the attenuation
        /// is missing. It is Error in every other case, such as no device or incomplete settings.
        /// </summary>
        public static ErrorStatus GetParticipantCompleted(Graph.IGraph model, string pageName)
        {
            UserSelectionConfiguratorOptionalString deviceOption = GetDeviceMlfbOption(model, pageName);
            UserSelectionConfiguratorOptionalString transmissionOption = GetTransmitPowerAttenuationOption(model, pageName);

            // The settings check is the last operand, so it runs only when a device is set. If the
            // first branch fails, it may run a second time below.
            if (deviceOption.HasValue && transmissionOption.HasValue && GetSettingsCompleted(model))
            {
                return ErrorStatus.Ok;
            }
            if (deviceOption.HasValue && !transmissionOption.HasValue && GetSettingsCompleted(model))
            {

                return ErrorStatus.Warning;
            }

            return ErrorStatus.Error;
        }

        public static UserSelectionConfiguratorOptionalString GetProfiNetOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "SettingsPage", "ProfiNet");
        }

        /// <summary>
        /// Reads the "RadiusFresnelZone" string on "WlanStretchPage", next to the free space loss
        /// and data rate values.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetRadiusFresnelZoneOption(Graph.IGraph model)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorBusinessObject wlanStretchPage = UserSelectionConfiguratorHelper.GetChild(model, page, "WlanStretchPage");

            return UserSelectionStructureHelper.GetChildString(model, wlanStretchPage as UserSelectionConfiguratorComposition, "RadiusFresnelZone");
        }

        /// <summary>
        /// Settings are complete when country, WLAN channel, IEEE standard and PROFINET are all
        /// set. For an 802.11n standard, guard interval and channel width are also required.
        /// Channel width and guard interval are read every time but matter only in the 11n case.
        /// </summary>
        public static bool GetSettingsCompleted(Graph.IGraph model)
        {
            UserSelectionConfiguratorOptionalString countryOption = GetCountryOption(model);
            UserSelectionConfiguratorOptionalString IeeeStandardOption = GetIeeeStandardOption(model);
            UserSelectionConfiguratorOptionalString wlanChannelOption = GetWlanChannelOption(model);
            UserSelectionConfiguratorOptionalString profiNetOption = GetProfiNetOption(model);
            UserSelectionConfiguratorOptionalString channelWidthOption = GetChannelWidthOption(model);
            UserSelectionConfiguratorOptionalString guardIntervallOption = GetGuardIntervallOption(model);

            bool completed = countryOption.HasValue && wlanChannelOption.HasValue && IeeeStandardOption.HasValue && profiNetOption.HasValue;

            // IeeeStandardOption.Value is read only after completed proves it has a value. Since
            // completed is true inside this branch, replacing it with the two-field check has the
            // same effect as adding those fields with AND.
            if (completed && CsvResourceConstants.IeeeStandards.IsStandard11N(IeeeStandardOption.Value))
            {
                completed = guardIntervallOption.HasValue && channelWidthOption.HasValue;
            }

            return completed;
        }

        /// <summary>
        /// Signal strength, stream count and transmit power attenuation all come from the named
        /// device page through the same lookup.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetSignalStrengthOption(IGraph model, string pageName)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorBusinessObject device = UserSelectionConfiguratorHelper.GetChild(model, page, pageName);

            return UserSelectionStructureHelper.GetChildString(model, device as UserSelectionConfiguratorComposition, "SignalStrength");
        }

        public static UserSelectionConfiguratorOptionalString GetStreamsOption(IGraph model, string pageName)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorBusinessObject device = UserSelectionConfiguratorHelper.GetChild(model, page, pageName);

            return UserSelectionStructureHelper.GetChildString(model, device as UserSelectionConfiguratorComposition, "Streams");
        }

        /// <summary>
        /// The stretch is complete only when a data rate is chosen and the antenna distance is set
        /// and non-zero. A distance that is set to 0 still counts as incomplete.
        /// </summary>
        public static bool GetStretchCompleted(Graph.IGraph model)
        {
            UserSelectionConfiguratorOptionalString dataRateOption = GetDataRateOption(model);
            UserSelectionConfiguratorOptionalInt antennaDistance = GetWlanStretch(model);

            return dataRateOption.HasValue && antennaDistance.HasValue && antennaDistance.Value != 0;
        }

        /// <summary>
        /// GetParticipantCompleted uses whether this value is present to choose between Ok and
        /// Warning.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetTransmitPowerAttenuationOption(IGraph model, string pageName)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorBusinessObject device = UserSelectionConfiguratorHelper.GetChild(model, page, pageName);

            return UserSelectionStructureHelper.GetChildString(model, device as UserSelectionConfiguratorComposition, "TransmitPowerAttenuation");
        }

        public static UserSelectionConfiguratorOptionalString GetWlanChannelOption(Graph.IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "SettingsPage", "WlanChannel");
        }

        /// <summary>
        /// Despite the method name, this reads the integer "AntennaDistance" on "WlanStretchPage";
        /// GetStretchCompleted requires it to be set and non-zero.
        /// </summary>
        public static UserSelectionConfiguratorOptionalInt GetWlanStretch(Graph.IGraph model)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "GraphicsPage");
            UserSelectionConfiguratorBusinessObject wlanStretchPage = UserSelectionConfiguratorHelper.GetChild(model, page, "WlanStretchPage");

            return UserSelectionStructureHelper.GetChildInt(model, wlanStretchPage as UserSelectionConfiguratorComposition, "AntennaDistance");
        }
    }
}
