/*
 * Holds the string keys that name the configurator's pages and the settings on each page. Each
 * page is a nested struct of constants, and the structs carry no instance state. The antenna page
 * also offers a helper that lists all of its cable option keys together. The keys are plain
 * strings, so callers must match them exactly.
 */
#region Using Directives

using System.Collections.Generic;

#endregion

namespace Cyravex.SelectionTool.Product.WlanDistanceConfigurator.WlanDistanceConfigurator
{
    /// <summary>
    /// The root key has the same text as WlanDistanceConstants.ConfiguratorPrefix. Both are
    /// "WlanDistanceConfigurator", so changing one without the other makes them differ.
    /// </summary>
    public struct WlanDistanceStructureNames
    {
        public const string RootName = "WlanDistanceConfigurator";

        /// <summary>
        /// Country and InternalCountryIso are separate keys, so the displayed country and its
        /// internal ISO value can be stored apart.
        /// </summary>
        public struct SettingsPage
        {
            public const string Name = "SettingsPage";
            public const string Country = "Country";
            public const string InternalCountryIso = "InternalCountryIso";
            public const string IeeeStandard = "IeeeStandard";
            public const string WlanChannel = "WlanChannel";
            public const string ProfiNet = "ProfiNet";
            public const string ChannelWidth = "ChannelWidth";
            public const string GuardIntervall = "GuardIntervall";
        }

        /// <summary>
        /// This page has no single Name key. It has one page key per antenna, NameAntenna1 and
        /// NameAntenna2, and the device page follows the same pattern for its two participants.
        /// </summary>
        public struct AntennaPage
        {
            /// <summary>
            /// Both pages declare a member named Mlfb. Their values differ by prefix ("AntennaMlfb"
            /// and "DeviceMlfb"), so the two keys stay distinct.
            /// </summary>
            public const string Mlfb = "AntennaMlfb";
            public const string NameAntenna1 = "AntennaPage1";
            public const string NameAntenna2 = "AntennaPage2";
            public const string AntennaAmount = "AntennaAmount";
            public const string PanelFeedthrough = "PanelFeedthrough";
            public const string LightningProtection = "LightningProtection";
            public const string CableAccessPointToAntenna = "CableAccessPointToAntenna";
            public const string CableAccessPointToPanelFeedthrough = "CableAccessPointToPanelFeedthrough";
            public const string CableAccessPointToLightningProtection = "CableAccessPointToLightningProtection";
            public const string CablePanelFeedthroughToAntenna = "CablePanelFeedthroughToAntenna";
            public const string CablePanelFeedthroughToLightningProtection = "CablePanelFeedthroughToLightningProtection";
            public const string CableLightningProtectionToAntenna = "CableLightningProtectionToAntenna";

            /// <summary>
            /// Builds a new list on each call holding the six cable keys. Together they cover every
            /// pair among access point, panel feedthrough, lightning protection and antenna,
            /// ordered from the access point outward. A cable key added above must be added here
            /// too, or callers that iterate this list will miss it.
            /// </summary>
            public static IEnumerable<string> GetAllCableOptionNames()
            {
                return new List<string> { CableAccessPointToAntenna, CableAccessPointToPanelFeedthrough, CableAccessPointToLightningProtection, CablePanelFeedthroughToAntenna, CablePanelFeedthroughToLightningProtection, CableLightningProtectionToAntenna };
            }
        }
        public struct DevicePage
        {
            public const string Mlfb = "DeviceMlfb";
            public const string NameParticipant1 = "DevicePage1";
            public const string NameParticipant2 = "DevicePage2";
            public const string TransmitPowerAttenuation = "TransmitPowerAttenuation";
            public const string SignalStrength = "SignalStrength";
            public const string Streams = "Streams";
        }

        public struct GraphicsPage
        {
            public const string Name = "GraphicsPage";
            public const string AssumeCurrentConfiguration = "AssumeCurrentConfiguration";
            public const string AssumeCurrentConfigurationFromParticipantTwo = "AssumeCurrentConfigurationFromParticipantTwo";
        }
        /// <summary>
        /// Participant keys are the digit strings "0" and "1". Participant 1 maps to "0", which is
        /// zero-based.
        /// </summary>
        public struct WlanParticipants
        {
            public const string WlanParticipant1 = "0";
            public const string WlanParticipant2 = "1";
        }
        /// <summary>
        /// The distance, Fresnel zone radius and free-space loss keys sit on the stretch page next
        /// to the data rate. They are not on the settings page.
        /// </summary>
        public struct WlanStretchPage
        {
            public const string DataRate = "DataRate";
            public const string Name = "WlanStretchPage";
            public const string AntennaDistance = "AntennaDistance";
            public const string RadiusFresnelZone = "RadiusFresnelZone";
            public const string FreeSpaceLoss = "FreeSpaceLoss";
        }

        public struct ArticleSelectionPage
        {
            public const string Name = "ArticleSelectionPage";
        }
        public struct ResultPage
        {
            public const string Name = "ResultPage";
        }
        public struct SummaryPage
        {
            public const string Name = "SummaryPage";
        }
    }
}
