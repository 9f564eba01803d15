/*
 * Names the selection-model elements shared by the configurators: cable groups, the communication
 * and connection pages, the article row kinds and the overview page. Most page and group structs
 * expose their element names through All iterators, which yield them in declaration order and
 * leave out the page Name. The row structs only name the fields that one row carries.
 */
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Common
{
    public struct CommonStructureNames
    {
        /// <summary>
        /// Has no Name constant, unlike the page structs.
        /// </summary>
        public struct CableGroup
        {
            public const string UsePreassembledCable = "UsePreassembledCable";
            public const string OrderedPlugRows = "OrderedPlugRows";
            public const string ForeignPlugRows = "ForeignPlugRows";
            public const string UnassembledCables = "UnassembledCables";
            public const string ForeignUnassembledCableRows = "ForeignUnassembledCableRows";
            public const string PreassembledCables = "PreassembledCables";
            public const string AdaptingCables = "AdaptingCables";
            public const string ExtensionCables = "ExtensionCables";
            public const string ForeignPreassembledCableRows = "ForeignPreassembledCableRows";
            /// <summary>
            /// The value is "CableAccessorys", not the member name, so code that matches on the
            /// stored text must use this string.
            /// </summary>
            public const string OrderedCableAccessoryRows = "CableAccessorys";
            public const string ForeignCableAccessoryRows = "ForeignCableAccessoryRows";
            public const string ForeignExtensionCableRows = "ForeignExtensionCableRows";
            public const string CableChooserInformation = "CableChooserInformation";
            public const string NoCablesText = "NoCablesText";
            public const string NoCablesInformation = "NoCablesInformation";

            /// <summary>
            /// Yields all fifteen names in declaration order.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return UsePreassembledCable;
                    yield return OrderedPlugRows;
                    yield return ForeignPlugRows;
                    yield return UnassembledCables;
                    yield return ForeignUnassembledCableRows;
                    yield return PreassembledCables;
                    yield return AdaptingCables;
                    yield return ExtensionCables;
                    yield return ForeignPreassembledCableRows;
                    yield return OrderedCableAccessoryRows;
                    yield return ForeignCableAccessoryRows;
                    yield return ForeignExtensionCableRows;
                    yield return CableChooserInformation;
                    yield return NoCablesText;
                    yield return NoCablesInformation;
                }
            }
        }

        public struct CommunicationPage
        {
            /// <summary>
            /// Also the middle segment of the non-module connection key that the code reader
            /// ConnectionTypes compares against, together with NonModuleConnection below.
            /// </summary>
            public const string Name = "CommunicationPage";
            public const string ConnectionType = "ConnectionType";
            public const string NonModuleConnection = "NonModuleConnection";
            public const string CommunicationModuleMlfb = "CommunicationModuleMlfb";
            public const string ConnectionBlockMlfb = "ConnectionBlockMlfb";
            public const string ConnectionBlockCount = "ConnectionBlockCount";
            public const string FrontConnectorMlfb = "FrontConnectorMlfb";
            public const string CommunicationModuleCount = "CommunicationModuleCount";
            public const string CommunicationModuleAccessoryRows = "CommunicationModuleAccessoryRows";
            public const string InfoTexts = "InfoTexts";
            public const string CommunicationCableGroup = "CommunicationCableGroup";
            public const string PowerCableGroup = "PowerCableGroup";
            public const string HybridCableGroup = "HybridCableGroup";
            public const string NonModuleCableGroup = "NonModuleCableGroup";
            public const string IdentCommunicationDevice = "IdentCommunicationDevice";
            public const string IoLinkPort = "IoLinkPort";
            public const string ReaderCommunicationType = "ReaderCommunicationType";

            /// <summary>
            /// Yields the sixteen element names in declaration order, without Name.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return ConnectionType;
                    yield return NonModuleConnection;
                    yield return CommunicationModuleMlfb;
                    yield return ConnectionBlockMlfb;
                    yield return ConnectionBlockCount;
                    yield return FrontConnectorMlfb;
                    yield return CommunicationModuleCount;
                    yield return CommunicationModuleAccessoryRows;
                    yield return InfoTexts;
                    yield return CommunicationCableGroup;
                    yield return PowerCableGroup;
                    yield return HybridCableGroup;
                    yield return NonModuleCableGroup;
                    yield return IdentCommunicationDevice;
                    yield return IoLinkPort;
                    yield return ReaderCommunicationType;
                }
            }
        }

        public struct ConnectionPage
        {
            public const string Name = "ConnectionPage";
            public const string ConnectionCableGroup = "ConnectionCableGroup";

            /// <summary>
            /// Yields only ConnectionCableGroup, the page's single element.
            /// </summary>
            public static IEnumerable<string> All
            {
                get
                {
                    yield return ConnectionCableGroup;
                }
            }
        }

        /// <summary>
        /// ArticleRow and OrderedArticleRow both use "ArticleMlfb" for the article field, so that
        /// field has the same name in either row kind. They differ in ArticleCount versus
        /// ArticleOrdered.
        /// </summary>
        public struct ArticleRow
        {
            public const string Name = "ArticleRow";
            public const string ArticleMlfb = "ArticleMlfb";
            public const string ArticleCount = "ArticleCount";
        }

        /// <summary>
        /// Carries text, description and image identifiers instead of an article field.
        /// </summary>
        public struct ForeignArticleRow
        {
            public const string Name = "ForeignArticleRow";
            public const string ForeignArticleTextId = "ForeignArticleTextId";
            public const string ForeignArticleDescriptionId = "ForeignArticleDescriptionId";
            public const string ForeignArticleImageId = "ForeignArticleImageId";
        }

        public struct OrderedArticleRow
        {
            public const string Name = "OrderedArticleRow";
            public const string ArticleMlfb = "ArticleMlfb";
            public const string ArticleOrdered = "ArticleOrdered";
        }

        /// <summary>
        /// Only the page name; no element names are declared for this page here.
        /// </summary>
        public struct OverviewPage
        {
            public const string Name = "OverviewPage";
        }
    }
}
