/*
 * Resolves named nodes in a user-selection configurator model held in an IGraph, so callers can
 * read pages, cable groups, list rows and single options without spelling out node names.
 * Page-level options are found by page name plus child name through UserSelectionStructureHelper.
 * Cable-group and row options work differently: the caller first gets the parent composition or
 * list element from a group or list getter here, then passes it back in. Nearly every lookup
 * targets "CommunicationPage"; only the connection cable group sits on "ConnectionPage".
 * GetSelectedNonModuleConnectionType and IsForeignIoLinkSelected combine options and apply a
 * decision instead of returning a node.
 */
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using System.Collections.Generic;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Helper
{ 
    /// <summary>
    /// Members keep no state of their own; each call looks its node up again in the given model, so
    /// results follow the model's current structure.
    /// </summary>
    internal static class CommonStructureHelper
    {
        /// <summary>
        /// The cableGroup argument is the parent node returned by one of the Get...CableGroup
        /// methods; the child is looked up by name beneath that group.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetAdaptingCablesOption(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildString(model, cableGroup, "AdaptingCables");
        }

        /// <summary>
        /// Row-scoped options such as this one take a single element of a list and read the named
        /// child of that row.
        /// </summary>
        public static UserSelectionConfiguratorOptionalInt GetArticleCountOption(IGraph model, UserSelectionConfiguratorListElement articleRow)
        {
            return UserSelectionStructureHelper.GetChildInt(model, articleRow, "ArticleCount");
        }

        public static UserSelectionConfiguratorOptionalString GetArticleMlfbOption(IGraph model, UserSelectionConfiguratorListElement articleRow)
        {
            return UserSelectionStructureHelper.GetChildString(model, articleRow, "ArticleMlfb");
        }

        public static UserSelectionConfiguratorOptionalString GetCableInformationOption(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildString(model, cableGroup, "CableChooserInformation");
        }

        /// <summary>
        /// Fetches the page composition first and then its named child; the explicit cast throws
        /// InvalidCastException if that child is another node type, while a null child passes
        /// through the cast as null.
        /// </summary>
        public static UserSelectionConfiguratorComposition GetCommunicationCableGroup(IGraph model)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "CommunicationPage");
            return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, page, "CommunicationCableGroup");
        }

        public static UserSelectionConfiguratorOptionalString GetCommunicationInfoTextsOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "CommunicationPage", "InfoTexts");
        }

        public static UserSelectionConfiguratorList GetCommunicationModuleAccessoryList(IGraph model)
        {
            return UserSelectionStructureHelper.GetListOnPage(model, "CommunicationPage", "CommunicationModuleAccessoryRows");
        }

        public static UserSelectionConfiguratorOptionalInt GetCommunicationModuleCountOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetIntOnPage(model, "CommunicationPage", "CommunicationModuleCount");
        }

        public static UserSelectionConfiguratorOptionalString GetCommunicationModuleMlfbOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "CommunicationPage", "CommunicationModuleMlfb");
        }

        public static UserSelectionConfiguratorOptionalString GetConnectionBlockMlfbOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "CommunicationPage", "ConnectionBlockMlfb");
        }

        /// <summary>
        /// Unlike the other cable groups, this one is looked up on "ConnectionPage", not
        /// "CommunicationPage".
        /// </summary>
        public static UserSelectionConfiguratorComposition GetConnectionCableGroup(IGraph model)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "ConnectionPage");
            return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, page, "ConnectionCableGroup");
        }

        /// <summary>
        /// Lazy iterator yielding just the one child name that GetConnectionCableGroup reads, so
        /// enumerating it gives a single element each time.
        /// </summary>
        public static IEnumerable<string> GetConnectionOptions()
        {
            yield return "ConnectionCableGroup";
        }

        public static UserSelectionConfiguratorOptionalString GetConnectionTypeOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "CommunicationPage", "ConnectionType");
        }

        public static UserSelectionConfiguratorOptionalString GetExtensionCablesOption(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildString(model, cableGroup, "ExtensionCables");
        }

        public static UserSelectionConfiguratorOptionalString GetForeignArticleDescriptionIdOption(IGraph model, UserSelectionConfiguratorListElement foreignArticleRow)
        {
            return UserSelectionStructureHelper.GetChildString(model, foreignArticleRow, "ForeignArticleDescriptionId");
        }

        public static UserSelectionConfiguratorOptionalString GetForeignArticleImageIdOption(IGraph model, UserSelectionConfiguratorListElement foreignArticleRow)
        {
            return UserSelectionStructureHelper.GetChildString(model, foreignArticleRow, "ForeignArticleImageId");
        }

        public static UserSelectionConfiguratorOptionalString GetForeignArticleTextIdOption(IGraph model, UserSelectionConfiguratorListElement foreignArticleRow)
        {
            return UserSelectionStructureHelper.GetChildString(model, foreignArticleRow, "ForeignArticleTextId");
        }

        /// <summary>
        /// The Foreign... list getters read lists directly under the given cable group, so the same
        /// getter returns a different list for each cable group passed in.
        /// </summary>
        public static UserSelectionConfiguratorList GetForeignCableAccessoryList(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildList(model, cableGroup, "ForeignCableAccessoryRows");
        }

        public static UserSelectionConfiguratorList GetForeignExtensionCableList(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildList(model, cableGroup, "ForeignExtensionCableRows");
        }

        public static UserSelectionConfiguratorList GetForeignPlugList(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildList(model, cableGroup, "ForeignPlugRows");
        }

        public static UserSelectionConfiguratorList GetForeignPreassembledCableList(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildList(model, cableGroup, "ForeignPreassembledCableRows");
        }

        public static UserSelectionConfiguratorList GetForeignUnassembledCableList(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildList(model, cableGroup, "ForeignUnassembledCableRows");
        }

        public static UserSelectionConfiguratorOptionalString GetFrontConnectorMlfbOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "CommunicationPage", "FrontConnectorMlfb");
        }

        /// <summary>
        /// The hybrid, non-module and power cable groups follow the same page-then-child pattern as
        /// GetCommunicationCableGroup, all on "CommunicationPage", with the same cast behavior.
        /// </summary>
        public static UserSelectionConfiguratorComposition GetHybridCableGroup(IGraph model)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "CommunicationPage");
            return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, page, "HybridCableGroup");
        }

        public static UserSelectionConfiguratorOptionalString GetIdentCommunicationDeviceOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "CommunicationPage", "IdentCommunicationDevice");
        }

        public static UserSelectionConfiguratorOptionalString GetIoLinkPortOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "CommunicationPage", "IoLinkPort");
        }

        public static UserSelectionConfiguratorOptionalString GetNoCablesInformationOption(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildString(model, cableGroup, "NoCablesInformation");
        }

        public static UserSelectionConfiguratorOptionalString GetNoCablesTextOption(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildString(model, cableGroup, "NoCablesText");
        }

        public static UserSelectionConfiguratorComposition GetNonModuleCableGroup(IGraph model)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "CommunicationPage");
            return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, page, "NonModuleCableGroup");
        }

        public static UserSelectionConfiguratorOptionalString GetNonModuleConnectionOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "CommunicationPage", "NonModuleConnection");
        }

        /// <summary>
        /// Reads the same "ArticleMlfb" child of a row as GetArticleMlfbOption, so both return the
        /// same node for a given row.
        /// </summary>
        public static UserSelectionConfiguratorOptionalString GetOrderedArticleMlfbOption(IGraph model, UserSelectionConfiguratorListElement articleRow)
        {
            return UserSelectionStructureHelper.GetChildString(model, articleRow, "ArticleMlfb");
        }

        public static UserSelectionConfiguratorOptionalBool GetOrderedArticleOrderedOption(IGraph model, UserSelectionConfiguratorListElement articleRow)
        {
            return UserSelectionStructureHelper.GetChildBool(model, articleRow, "ArticleOrdered");
        }

        public static UserSelectionConfiguratorList GetOrderedCableAccessoryList(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildList(model, cableGroup, "CableAccessorys");
        }

        public static UserSelectionConfiguratorList GetOrderedPlugsList(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildList(model, cableGroup, "OrderedPlugRows");
        }

        public static UserSelectionConfiguratorComposition GetPowerCableGroup(IGraph model)
        {
            UserSelectionConfiguratorComposition page = UserSelectionStructureHelper.GetPage(model, "CommunicationPage");
            return (UserSelectionConfiguratorComposition)UserSelectionConfiguratorHelper.GetChild(model, page, "PowerCableGroup");
        }

        public static UserSelectionConfiguratorOptionalString GetPreassembledCablesOption(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildString(model, cableGroup, "PreassembledCables");
        }

        public static UserSelectionConfiguratorOptionalString GetReaderCommunicationTypeOption(IGraph model)
        {
            return UserSelectionStructureHelper.GetStringOnPage(model, "CommunicationPage", "ReaderCommunicationType");
        }

        /// <summary>
        /// Decides which non-module connection is in effect, or null when none is. A result comes
        /// only while the page's ConnectionType option is visible and set. Within that, a visible
        /// and set NonModuleConnection option overrides everything. Otherwise, a ConnectionType of
        /// ForeignIoLinkMaster is translated to the matching NonModuleConnection key, and any other
        /// ConnectionType yields null.
        /// </summary>
        public static string GetSelectedNonModuleConnectionType(IGraph model)
        {
            var connectionType = GetConnectionTypeOption(model);
            // Both flags must hold: a hidden ConnectionType returns null even if it still holds a
            // value, and even if NonModuleConnection is set.
            if (connectionType.Visible && connectionType.HasValue)
            {
                var overriddenNonModuleConnectionOption = GetNonModuleConnectionOption(model);
                // Example: if NonModuleConnection is visible and holds some key K, K is returned
                // whichever ConnectionType is selected.
                if (overriddenNonModuleConnectionOption.Visible && overriddenNonModuleConnectionOption.HasValue)
                {
                    return overriddenNonModuleConnectionOption.Value;
                }
                // Fallback when no override is visible and set: the ConnectionType key for
                // ForeignIoLinkMaster is rewritten to the NonModuleConnection key of the same
                // name, so callers compare against one key family.
                if (connectionType.Value == "RfidConfigurator.CommunicationPage.ConnectionType.ForeignIoLinkMaster")
                {
                    return "RfidConfigurator.CommunicationPage.NonModuleConnection.ForeignIoLinkMaster";
                }
            }
            // Reached when ConnectionType is hidden or unset, or when it holds a value other than
            // ForeignIoLinkMaster and no override applies.
            return null;
        }

        public static UserSelectionConfiguratorOptionalString GetUnassembledCablesOption(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildString(model, cableGroup, "UnassembledCables");
        }

        public static UserSelectionConfiguratorOptionalBool GetUsePreassembledCableOption(IGraph model, UserSelectionConfiguratorComposition cableGroup)
        {
            return UserSelectionStructureHelper.GetChildBool(model, cableGroup, "UsePreassembledCable");
        }

        /// <summary>
        /// True both when the NonModuleConnection option is visible and holds ForeignIoLinkMaster
        /// and when that key is derived from ConnectionType; false whenever
        /// GetSelectedNonModuleConnectionType returns null or another key.
        /// </summary>
        public static bool IsForeignIoLinkSelected(IGraph model)
        {
            var nonModuleConnectionType = GetSelectedNonModuleConnectionType(model);
            return nonModuleConnectionType == "RfidConfigurator.CommunicationPage.NonModuleConnection.ForeignIoLinkMaster";
        }
    }
}
