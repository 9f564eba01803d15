/*
 * Holds the string keys, limits and foreign article descriptors shared across the ident
 * configurator. Nested structs work only as namespaces, and most text ids are built at compile
 * time from a private prefix plus a suffix.
 */
using Cyravex.Talnedor.Product.IdentConfigurator.ValueObjects;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common
{
    internal struct CommonConstants
    {
        /// <summary>
        /// The default limit is 10000, and the label limit is a thousand times larger at 10000000.
        /// </summary>
        public const int DefaultMaxArticleCount = 10000;
        public const int LabelMaxArticleCount = 10000000;
        public const int DummyMaxCount = 999999;
        /// <summary>
        /// This prefix starts with "CodeReaderConfigurator." while most other text ids here start
        /// with "RfidConfigurator.".
        /// </summary>
        public const string ConnectionGraphicPrefix = "CodeReaderConfigurator.ConnectionGraphic.";
        /// <summary>
        /// This is static readonly rather than const, so it can't be used in switch cases or
        /// attributes. It spells out CommunicationPagePrefix + ".IoLinkPort" literally, so changing
        /// that prefix won't update it.
        /// </summary>
        public static readonly string IoLinkPortOptionFullName = "RfidConfigurator.CommunicationPage.IoLinkPort";
        /// <summary>
        /// Catalogue article groups the cable and accessory actions test articles against.
        /// </summary>
        public struct ArticleGroup
        {
            public const string AdaptingCable = "AdaptingCable";
            public const string ExtensionCable = "ExtensionCable";
            public const string FrontConnector = "FrontConnector";
            public const string IoLinkMaster = "IoLinkMaster";
            public const string MobileCodeReader = "MobileCodeReader";
            public const string Plug9PinSubminDm = "Plug9PinSubminDm";
            public const string ReaderMv420 = "ReaderMv420";
            public const string ReaderRf210M = "ReaderRf210M";
        }
        public struct CableGroup
        {
            /// <summary>
            /// All three ids share "RfidConfigurator.CableGroup." with
            /// RfidConfigurator.CableGroup.UseAssembledCables below.
            /// </summary>
            public const string Rf310MCableIncludedTextId = "RfidConfigurator.CableGroup.Rf310MCableIncluded";
            public const string Rf310MCableIncludedRf120CTextId = "RfidConfigurator.CableGroup.Rf310MCableIncludedRf120C";
            public const string Rf310MCableIncludedAsm475TextId = "RfidConfigurator.CableGroup.Rf310MCableIncludedAsm475";
        }
        public struct CommunicationPage
        {
            public const string CommunicationPagePrefix = "RfidConfigurator.CommunicationPage";
            public struct ConnectionType
            {
                private const string ConnectionTypePrefix = "RfidConfigurator.CommunicationPage.ConnectionType.";
                
                /// <summary>
                /// For example, this resolves to
                /// "RfidConfigurator.CommunicationPage.ConnectionType.NonIoLinkModule".
                /// </summary>
                public const string NonIoLinkModule = ConnectionTypePrefix + "NonIoLinkModule";
                public const string SiemensIoLinkMaster = ConnectionTypePrefix + "SiemensIoLinkMaster";
                public const string ForeignIoLinkMaster = ConnectionTypePrefix + "ForeignIoLinkMaster";
                public const string Other = ConnectionTypePrefix + "Other";
            }
            public struct NonModuleConnection
            {
                private const string NonModuleConnectionPrefix = "RfidConfigurator.CommunicationPage.NonModuleConnection.";

                public const string Rs232Ascii = NonModuleConnectionPrefix + "Rs232Ascii";
                public const string Rs232 = NonModuleConnectionPrefix + "Rs232";
                public const string Rs232Rs422 = NonModuleConnectionPrefix + "Rs232Rs422";
                public const string Ethernet = NonModuleConnectionPrefix + "Ethernet";
                /// <summary>
                /// This has the same short name as ConnectionType.ForeignIoLinkMaster, but the
                /// prefixes differ, so the two values are distinct strings and must not be swapped.
                /// </summary>
                public const string ForeignIoLinkMaster = NonModuleConnectionPrefix + "ForeignIoLinkMaster";
                public const string DirectOrSwitch = NonModuleConnectionPrefix + "DirectOrSwitch";
                public const string Serial = NonModuleConnectionPrefix + "Serial";
                public const string Usb = NonModuleConnectionPrefix + "Usb";
            }
            public struct ReaderCommunicationType
            {
                private const string ReaderCommunicationTypePrefix = "RfidConfigurator.CommunicationPage.ReaderCommunicationType.";
                
                public const string CommunicationModule = ReaderCommunicationTypePrefix + "CommunicationModule";
                public const string Other = ReaderCommunicationTypePrefix + "Other";
            }
        }
        /// <summary>
        /// Catalogue properties of articles.
        /// </summary>
        public struct Properties
        {
            public const string SafetyClass = "SafetyClass";
        }
        /// <summary>
        /// Names of the options the actions are triggered by.
        /// </summary>
        public struct PropertyName
        {
            public const string CommunicationModuleMlfb = "CommunicationModuleMlfb";
            public const string ConnectionBlockMlfb = "ConnectionBlockMlfb";
            public const string ConnectionCableGroup = "ConnectionCableGroup";
            public const string ConnectionType = "ConnectionType";
            public const string IdentCommunicationDevice = "IdentCommunicationDevice";
            public const string UsePreassembledCable = "UsePreassembledCable";
        }
        /// <summary>
        /// Text ids of the RFID configurator that the code reader configurator shares.
        /// </summary>
        public struct RfidConfigurator
        {
            public struct CableGroup
            {
                public const string UseAssembledCables = "RfidConfigurator.CableGroup.UseAssembledCables";
            }
        }
        public struct ForeignArticleDatas
        {
            /// <summary>
            /// The first two entries pass a text id, a null second argument and a plain identifier.
            /// The later entries pass ".Text" and ".Description" ids and a null third argument.
            /// These are static readonly instances, so every user shares the same objects.
            /// </summary>
            public static readonly ForeignArticleData InterfaceConverterRs232Rs422 =
                new ForeignArticleData("RfidConfigurator.InterfaceConverterRs232Rs422", null, "InterfaceConverterRs232Rs422");
            public static readonly ForeignArticleData TerminalBoxSwitchingCabinet =
                new ForeignArticleData("RfidConfigurator.TerminalBoxSwitchingCabinet", null, "TerminalBoxSwitchingCabinet");

            public static readonly ForeignArticleData Plug12PinM16Female =
                new ForeignArticleData("RfidConfigurator.Plug12PinM16Female.Text", "RfidConfigurator.Plug12PinM16Female.Description", null);
            public static readonly ForeignArticleData Plug9PinSubminDm =
                new ForeignArticleData("RfidConfigurator.Plug9PinSubminDm.Text", "RfidConfigurator.Plug9PinSubminDm.Description", null);
            public static readonly ForeignArticleData PowerPlug4Pin =
                new ForeignArticleData("RfidConfigurator.4PinPowerPlug.Text", "RfidConfigurator.4PinPowerPlug.Description", null);

            public static readonly ForeignArticleData UnassembledCableIoLinkMaster =
                new ForeignArticleData("RfidConfigurator.UnassembledCableIoLinkMaster.Text", "RfidConfigurator.UnassembledCableIoLinkMaster.Description", null);
            public static readonly ForeignArticleData PreassembledPowerCable =
                new ForeignArticleData("RfidConfigurator.PreassembledPowerCable.Text", "RfidConfigurator.PreassembledPowerCable.Description", null);

            public static readonly ForeignArticleData Unassembled24VCable =
                new ForeignArticleData("RfidConfigurator.Unassembled24VCable.Text", "RfidConfigurator.Unassembled24VCable.Description", null);
        }
        public struct RowIdentifiers
        {
            public const string Group = "Group";
            /// <summary>
            /// GroupsToGroups and GroupToGroups differ by one letter and are separate row keys, so
            /// keep both.
            /// </summary>
            public const string GroupsToGroups = "GroupsToGroups";
            public const string ArticleToTexts = "ArticleToTexts";
            public const string GroupsToTexts = "GroupsToTexts";
            public const string ArticleToArticles = "ArticleToArticles";
            public const string GroupToGroups = "GroupToGroups";
            public const string GroupsToAccessoryGroups = "GroupsToAccessoryGroups";
        }
    }
}
