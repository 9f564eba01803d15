/*
 * Supplies the telecontrol configurator with fixed choice lists and a few graph edits. Controllers
 * come from a hard-coded list. Network types are looked up per controller in
 * protocol-to-network-type tables, and teleservice article numbers are looked up per network type;
 * an unknown key gives an empty sequence rather than an error. CreateCatalogMetaInfos prepares the
 * catalog popup used to choose antennas. SetAntennaAccessories rewrites the accessory rows of an
 * antenna row in the user-selection graph through the configurator core.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.CatalogConstants;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers
{
    public static class TelecontrolHelper
    {
        /// <summary>
        /// Climbs two parent levels from the given node and returns that grandparent only if it is
        /// a list element; otherwise, or when the node has no parent, it returns null.
        /// </summary>
        public static UserSelectionConfiguratorListElement GetAntennasParent(IGraph model, UserSelectionConfiguratorComposition compositionModel)
        {
            var parent = GraphExtensions.GetParent<Node>(model, compositionModel);
            if (parent == null)
            {
                return null;
            }

            return GraphExtensions.GetParent<Node>(model, parent) as UserSelectionConfiguratorListElement;
        }

        /// <summary>
        /// Only the first four entries have a case in GetNetworkTypes; "CompactRtu" falls to its
        /// default and gets an empty sequence of network types.
        /// </summary>
        public static IEnumerable<string> GetControllers()
        {
            return new List<string>
            {
                "S7_1200",
                "S7_300",
                "S7_400",
                "ET200_SP",
                "CompactRtu"
            };
        }

        /// <summary>
        /// The redundant flag changes the result only for "S7_1200", which then reads the redundant
        /// table; the other controllers ignore it. Example: ("S7_1200", p, true) reads
        /// S71200Constants.ProtocolToRedundantNetworkType at key p, while ("S7_300", p, true) reads
        /// S7300Constants.ProtocolToNetworkType at key p.
        /// </summary>
        public static IEnumerable<string> GetNetworkTypes(string deviceType, string protocol, bool redundant = false)
        {
            switch (deviceType)
            {
                case "S7_1200":

                    if (redundant)
                    {
                        return GetProtocolNetworkTypeValues(
                            protocol,
                            S71200Constants.ProtocolToRedundantNetworkType);
                    }

                    return GetProtocolNetworkTypeValues(
                        protocol,
                        S71200Constants.ProtocolToNetworkType);

                case "S7_300":
                    return GetProtocolNetworkTypeValues(
                        protocol,
                        S7300Constants.ProtocolToNetworkType);

                case "S7_400":
                    return GetProtocolNetworkTypeValues(
                        protocol,
                        S7400Constants.ProtocolToNetworkType);

                case "ET200_SP":
                    return GetProtocolNetworkTypeValues(
                        protocol,
                        Et200SpConstants.ProtocolToNetworkType);

                default:
                    return Enumerable.Empty<string>();
            }
        }

        /// <summary>
        /// An unknown protocol key yields an empty sequence. A found sequence is returned as stored
        /// in the table, not copied.
        /// </summary>
        private static IEnumerable<string> GetProtocolNetworkTypeValues(
            string protocol, IReadOnlyDictionary<string, IEnumerable<string>> protocolNetworkTypes)
        {
            IEnumerable<string> networkTypes;
            if (!protocolNetworkTypes.TryGetValue(protocol, out networkTypes))
            {
                return Enumerable.Empty<string>();
            }

            return networkTypes;
        }

        /// <summary>
        /// The keys are full network-type resource strings. Each known key returns a fixed set of
        /// one or two article numbers, and any other string gives an empty sequence.
        /// </summary>
        public static IEnumerable<string> GetTeleserviceValues(string networkType)
        {
            switch (networkType)
            {
                case "TelecontrolConfigurator.NetworkType.IpWirelessCommunication":
                    return Enumerable.Repeat("6GK7972-0MG00-0XA0", 1);

                case "TelecontrolConfigurator.NetworkType.TelephoneNetwork":
                    return new List<string>
                    {
                        "6ES7972-0MD00-0XA0",
                        "6ES7972-0MM00-0XA0"
                    };

                case "TelecontrolConfigurator.NetworkType.SerialWirelessCommunication":
                    return Enumerable.Repeat("6ES7972-0MS00-0XA0", 1);

                default:
                    return Enumerable.Empty<string>();
            }
        }

        /// <summary>
        /// Requests the catalog under a synthetic "NetworkSecurity" root item and picks the first
        /// entry whose Id equals rootFolderId. It returns null when nothing matches, which
        /// AntennaItemViewModelBase treats as a reason to show no popup. The result shows only
        /// subfolders, includes accessories and applies filterFunc as its business filter.
        /// </summary>
        public static CatalogMetaInfos CreateCatalogMetaInfos(string rootFolderId,
            ServiceWrapperBase serviceWrapper, Func<IEnumerable<CatalogItem>, IEnumerable<CatalogItem>> filterFunc)
        {
            var networkSecurity = new CatalogItem("NetworkSecurity", string.Empty, null, null, null) { Position = "0" };

            var catalogRootFolder = serviceWrapper.ProductService.GetCatalog("NetworkSecurity", networkSecurity).FirstOrDefault(item => item.Id == rootFolderId);
            if (catalogRootFolder == null)
            {
                return null;
            }

            return new CatalogMetaInfos
            {
                NavigationBar = NavigationBars.OnlySubFolders,
                RootItem = catalogRootFolder,
                EditMode = EditModes.Default,
                WithAccessories = true,
                BusinessFilter = filterFunc
            };
        }

        /// <summary>
        /// Replaces all accessory rows of an antenna row with one row per MLFB, in list order; a
        /// node that is not a list element is ignored. All old rows are removed first, and the
        /// children are re-read after adding because the new elements are reachable only through
        /// the list. The assignment loop relies on the first Count ordered children being the added
        /// rows. Example: ["A","B"] over three old rows leaves two rows, holding "A" and "B".
        /// </summary>
        public static void SetAntennaAccessories(IUserSelectionConfiguratorCore core, IGraph model, UserSelectionConfiguratorComposition compositionModel, List<string> accessoryMlfbList)
        {
            var element = compositionModel as UserSelectionConfiguratorListElement;

            if (element == null)
            {
                return;
            }

            var accessoryList = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasAccessoriesList(model, element);

            var children = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, accessoryList)
                .ToList();

            foreach (var child in children)
            {
                core.RemoveListElement(child);
            }

            var mlfbList = accessoryMlfbList.ToList();

            for (var i = 0; i < mlfbList.Count; i++)
            {
                core.AddNewListElement(accessoryList);
            }

            children = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, accessoryList)
                .ToList();

            for (var i = 0; i < mlfbList.Count; i++)
            {
                TelecontrolConfiguratorStructureHelper.GetAntennaAccessoryMlfbOption(
                    model, children[i]).Value = accessoryMlfbList[i];
            }
        }
    }
}
