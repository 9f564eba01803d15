/*
 * Builds a fixed set of dotted string keys under the common "RfidConfigurator" root, plus a base
 * path for icons. Nested structs mirror the key hierarchy, and each one joins its own private
 * prefix onto its parent's at compile time, so changing a prefix changes every key below it.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator
{
    internal struct RfidConstants
    {
        public const string ConfiguratorPrefix = "RfidConfigurator";
        /// <summary>
        /// This is a component-style resource path ending in a slash, so an icon file name is
        /// appended directly after it.
        /// </summary>
        public const string ConfiguratorIconPath = "/Talnedor.Product.IdentConfigurator;component/Views/Icons/";

        public const string CommunicationModule = ConfiguratorPrefix + ".CommunicationPage.ReaderCommunicationType.CommunicationModule";
        /// <summary>
        /// This is a different key from PropertiesPage.CommunicationType.Other, because it sits
        /// under the CommunicationPage branch.
        /// </summary>
        public const string Other = ConfiguratorPrefix + ".CommunicationPage.ReaderCommunicationType.Other";

        public struct PropertiesPage
        {
            /// <summary>
            /// There is no trailing dot here because each child prefix adds its own dots. For
            /// example, S71200 becomes "RfidConfigurator.PropertiesPage.CommunicationType.S71200".
            /// </summary>
            private const string PropertiesPagePrefix = ConfiguratorPrefix + ".PropertiesPage";
            public struct CommunicationType
            {
                private const string CommunicationTypePrefix = PropertiesPagePrefix + ".CommunicationType.";

                public const string S71200 = CommunicationTypePrefix + "S71200";
                public const string S7400 = CommunicationTypePrefix + "S7400";
                public const string S7300 = CommunicationTypePrefix + "S7300";
                public const string S71500 = CommunicationTypePrefix + "S71500";
                public const string Et200Pro = CommunicationTypePrefix + "Et200Pro";
                public const string Profibus = CommunicationTypePrefix + "Profibus";
                public const string Profinet = CommunicationTypePrefix + "Profinet";
                public const string EthernetTcpIp = CommunicationTypePrefix + "EthernetTcpIp";
                public const string Other = CommunicationTypePrefix + "Other";
            }

            /// <summary>
            /// Inside PropertiesPage, the name System resolves to this struct, so the System
            /// namespace has to be written as global::System there.
            /// </summary>
            public struct System
            {
                private const string SystemPrefix = PropertiesPagePrefix + ".System.";

                /// <summary>
                /// The key text uses uppercase "RF" while the member names use "Rf", and only the
                /// string value ends up in the key.
                /// </summary>
                public const string Rf200 = SystemPrefix + "RF200";
                public const string Rf300 = SystemPrefix + "RF300";
                public const string Rf600 = SystemPrefix + "RF600";
            }

            public struct TransponderSize
            {
                private const string TransponderSizePrefix = PropertiesPagePrefix + ".TransponderSize.";

                public const string UpTo20X20 = TransponderSizePrefix + "UpTo20X20";
                public const string UpTo50X50 = TransponderSizePrefix + "UpTo50X50";
                public const string MoreThan50X50 = TransponderSizePrefix + "MoreThan50X50";
            }

            public struct TransponderTemperature
            {
                private const string TransponderTemperaturePrefix = PropertiesPagePrefix + ".TransponderTemperature.";

                public const string UpTo100 = TransponderTemperaturePrefix + "UpTo100";
                public const string MoreThan100 = TransponderTemperaturePrefix + "MoreThan100";
            }
        }
    }
}
