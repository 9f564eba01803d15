/*
 * Supplies the option lists and catalog popups for a remote-networks configurator, and writes the
 * user's choices into the selection model. The option values cascade: a connection type picks a
 * list of data transmission keys, a transmission key picks router articles through a property
 * mapping, and the chosen device unit decides which plug accessories are offered. The catalog
 * popups for antennas and remote-connect products build a root catalog item, show it modally and
 * return the chosen Mlfb values, or null on cancel or missing data. The Set methods then write
 * those values into the first empty list element of the model, replacing any existing accessory
 * children. No state is shared beyond the read-only mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ValueObjects;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.ViewModels;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Catalog.Modern.Views.Popups;
using Cyravex.Business.Model;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Windows.Prism.Popup;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers
{
    public static class RemoteNetworksHelper
    {
        /// <summary>
        /// Maps each data transmission key to a pair of property ids used by GetFilteredMlfbs.
        /// Item1 is a property an article must define to be offered. Item2, when not empty, is a
        /// property whose true value removes the article again. The keys match the values returned
        /// by GetUnitDataTransmissionMobile and GetUnitDataTransmissionWired, so any transmission
        /// choice outside this table yields no devices.
        /// </summary>
        private static readonly Dictionary<string, Tuple<string, string>> DataTransmissionRouterMapping = new Dictionary<string, Tuple<string, string>>
        {
            {"RemoteNetworksConfigurator.DataTransmission.Adsl", new Tuple<string, string>("ScalanceMrouterAdsl", string.Empty)},
            {"RemoteNetworksConfigurator.DataTransmission.Shdsl", new Tuple<string, string>("ScalanceMrouterShdsl", string.Empty)},
            {"RemoteNetworksConfigurator.DataTransmission.Lte", new Tuple<string, string>("ScalanceMrouterGprsUmtsLte", string.Empty)},
            {"RemoteNetworksConfigurator.DataTransmission.Ethernet", new Tuple<string, string>("CertificationAbs", string.Empty)},
            {"RemoteNetworksConfigurator.DataTransmission.Umts", new Tuple<string, string>("ScalanceMrouterGprsUmts", "ScalanceMrouterGprsUmtsLte")},
            {"RemoteNetworksConfigurator.DataTransmission.Gsm", new Tuple<string, string>("ScalanceMrouterGprs", "ScalanceMrouterGprsUmts")}
        };

        /// <summary>
        /// Returns the chosen antenna Mlfb together with its accessory Mlfbs, or null when the
        /// antenna catalog node is missing, the popup is not closed with Ok, or no final item was
        /// picked. The accessory sequence is a deferred Select over the popup result, so it is only
        /// evaluated when the caller enumerates it.
        /// </summary>
        public static Tuple<string, IEnumerable<string>> ChooseAntennaAccessories(ServiceWrapperBase serviceWrapper, Func<IEnumerable<CatalogItem>, IEnumerable<CatalogItem>> catalogFilter)
        {
            var metaInfos = CreateAntennaAccessoriesCatalogMetaInfos(serviceWrapper, catalogFilter);
            if (metaInfos == null)
            {
                return null;
            }

            // The caller's catalogFilter travels inside metaInfos as the BusinessFilter, so the
            // popup lists only the items that the filter keeps.
            var presenter = CatalogPresenterFactory.GetCatalogPresenter(metaInfos);
            var popupViewModel = new PopupServiceWrapperViewModel("RemoteNetworksConfigurator.AntennaAccessoriesPopupName", presenter);
            var result = serviceWrapper.PopupService.ShowModal<CatalogPopup>(popupViewModel);

            if (result.ResultState != PopupCloseStates.Ok)
            {
                return null;
            }

            var antennaMlfb = popupViewModel.CatalogResult.FinalCatalogItem?.Mlfb;
            if (antennaMlfb == null)
            {
                return null;
            }

            // Accessories are collected only because the meta infos set WithAccessories; the final
            // item and its accessories come from the same popup result.
            var antennaAccessories = popupViewModel.CatalogResult.Accessories.Select(catalogItem => catalogItem.Mlfb);

            return Tuple.Create(antennaMlfb, antennaAccessories);
        }

        /// <summary>
        /// Uses the same show-and-check flow as ChooseAntennaAccessories but returns only the final
        /// item's Mlfb, which can still be null if nothing was selected.
        /// </summary>
        public static string ChooseSinemaRemoteConnect(ServiceWrapperBase serviceWrapper)
        {
            var metaInfos = CreateSinemaRemoteConnectCatalogMetaInfos(serviceWrapper);
            if (metaInfos == null)
            {
                return null;
            }

            var presenter = CatalogPresenterFactory.GetCatalogPresenter(metaInfos);
            var popupViewModel = new PopupServiceWrapperViewModel("RemoteNetworksConfigurator.SinemaRemotePopupName", presenter);
            var result = serviceWrapper.PopupService.ShowModal<CatalogPopup>(popupViewModel);

            if (result.ResultState != PopupCloseStates.Ok)
            {
                return null;
            }

            return popupViewModel.CatalogResult.FinalCatalogItem?.Mlfb;
        }

        /// <summary>
        /// A placeholder item at Position "0" asks the product service for the top level of the
        /// device type's catalog. The child with Id "Antennas" becomes the popup root, and a
        /// missing child yields null so that no popup is shown.
        /// </summary>
        private static CatalogMetaInfos CreateAntennaAccessoriesCatalogMetaInfos(ServiceWrapperBase serviceWrapper, Func<IEnumerable<CatalogItem>, IEnumerable<CatalogItem>> catalogFilter)
        {
            const string deviceTypeIdOfAntennas = "Antennas";
            const string networkSecurityDeviceType = "RemoteNetworksDevice";
            var managerItem = new CatalogItem(networkSecurityDeviceType, string.Empty)
            {
                Position = "0"
            };
            var itemToFind = serviceWrapper.ProductService.GetCatalog(networkSecurityDeviceType, managerItem)
                .FirstOrDefault(item => item.Id == deviceTypeIdOfAntennas);
            if (itemToFind == null)
            {
                return null;
            }

            return new CatalogMetaInfos
            {
                NavigationBar = CatalogConstants.NavigationBars.WithoutSearchBar,
                RootItem = itemToFind,
                WithAccessories = true,
                BusinessFilter = catalogFilter,
            };
        }

        /// <summary>
        /// Builds the root item directly from fixed ids and a fixed navigation position instead of
        /// looking it up in the catalog; only the display name comes from the service wrapper.
        /// </summary>
        private static CatalogMetaInfos CreateSinemaRemoteConnectCatalogMetaInfos(ServiceWrapperBase serviceWrapper)
        {
            var deviceTypeLocalizedName = serviceWrapper.GetDeviceTypeText("SinemaRemoteConnect");
            const string deviceTypeId = "SinemaRemoteConnect";
            const string familySource = "Family";
            const string navigationPosition = "1.10.4.4"; // Const until we have a way to get this position out the excel

            var rootItem = new CatalogItem(deviceTypeId, deviceTypeLocalizedName, null, "DeviceType")
            {
                Position = navigationPosition,
                Source = familySource,
            };

            return new CatalogMetaInfos
            {
                NavigationBar = CatalogConstants.NavigationBars.WithoutSearchBar,
                RootItem = rootItem
            };
        }

        /// <summary>
        /// Returns the plug accessories offered for the chosen device unit, or nothing when no unit
        /// is chosen. The candidates are the accessory articles of the device type that belong to
        /// the KPlug or CPlug group and not to the Siplus group.
        /// </summary>
        public static IEnumerable<string> GetAccessoriesValues(UserSelectionConfiguratorOptionalString deviceUnit, IProductService productService)
        {
            if (!deviceUnit.HasValue)
            {
                return Enumerable.Empty<string>();
            }

            // The intermediate ToList calls run each group check once, in order, over the
            // materialized list; only the final Siplus exclusion stays deferred.
            var accessoriesFilter1And2 = productService.GetArticlesForDeviceType("RemoteNetworksDevice").ToList()
                .Where(mlfb => productService.IsMemberOfArticleGroup(mlfb, "Accessory")).ToList()
                .Where(mlfb => productService.IsMemberOfArticleGroup(mlfb, "KPlug") || productService.IsMemberOfArticleGroup(mlfb, "CPlug")).ToList()
                .Where(accessory => !productService.IsMemberOfArticleGroup(accessory, "Siplus"));

            // The property has three states: not defined, which means no port and no restriction;
            // false, which means nothing is offered; and true, which means filtering goes on.
            var cPlugPortIsUsedOrNotDefined = productService.GetArticlePropertyValue(deviceUnit.Value, "CPlugPort");
            if (!cPlugPortIsUsedOrNotDefined.IsNull)
            {
                // If CPlugPort is used it must be checked, if not defined it can be ignored as there is no CPlug Port to use
                if (!cPlugPortIsUsedOrNotDefined.AsBool())
                {
                    return Enumerable.Empty<string>();
                }
            }

            // If the unit needs a KPlug, both plug groups are returned. Otherwise KPlug members
            // are dropped, leaving the CPlug-only accessories. For example, an accessory in both
            // groups is removed in that case.
            var isNeedKPlugForSinemaRemote = productService.GetArticlePropertyValue(deviceUnit.Value, "NeedKPlugForSinemaRemote").AsBool();
            if (isNeedKPlugForSinemaRemote)
            {
                return accessoriesFilter1And2;
            }

            return accessoriesFilter1And2.Where(accessory => !productService.IsMemberOfArticleGroup(accessory, "KPlug"));
        }

        /// <summary>
        /// Lists the Mlfb values one level below the "Antennas" node, found by the same two-step
        /// catalog lookup as the popup but without filtering.
        /// </summary>
        public static IEnumerable<string> GetAntennaValues(IProductService productService, ILocaleAppComponent localeAppComponent)
        {
            const string deviceTypeIdOfAntennas = "Antennas";
            const string networkSecurityDeviceType = "NetworkSecurity";
            var managerItem = new CatalogItem(networkSecurityDeviceType, string.Empty)
            {
                Position = "0"
            };
            var catalog = productService.GetCatalog(networkSecurityDeviceType, managerItem);
            var itemToFind = catalog.FirstOrDefault(item => item.Id == deviceTypeIdOfAntennas);
            var rootItem = productService.GetCatalog(networkSecurityDeviceType, itemToFind);
            return rootItem.Select(item => item.Mlfb);
        }

        /// <summary>
        /// Multiplies the product's VpnConnection property by the counter. For example, a value of
        /// 50 with a counter of 3 gives 150.
        /// </summary>
        public static int GetAvailableVpn(int counter, string sinemaRemoteMlfb, IProductService productService)
        {
            return productService.GetPropertyValueById(sinemaRemoteMlfb, "VpnConnection").AsInt()*counter;
        }

        /// <summary>
        /// For LTE or UMTS the list is narrowed to article items whose GsmOnly property is false,
        /// so non-article catalog nodes are removed as well. Every other transmission, including
        /// none, returns the input unchanged.
        /// </summary>
        public static IEnumerable<CatalogItem> GetFilteredAntennas(IEnumerable<CatalogItem> catalogItems, UserSelectionConfiguratorOptionalString dataTransmission, IProductService productService)
        {
            if (dataTransmission.ValueIsEqualTo("RemoteNetworksConfigurator.DataTransmission.Lte") || dataTransmission.ValueIsEqualTo("RemoteNetworksConfigurator.DataTransmission.Umts"))
            {
                return catalogItems.Where(catalogItem => catalogItem.IsArticle && !productService.GetPropertyValueById(catalogItem.Mlfb, "GsmOnly").AsBool());
            }

            return catalogItems;
        }

        /// <summary>
        /// Keeps the articles that define property Item1 and then removes those with a true Item2
        /// property. For example, for Gsm an article that defines the first id but is flagged true
        /// under the second id is dropped. When Item2 is empty, no exclusion step runs.
        /// </summary>
        private static IEnumerable<string> GetFilteredMlfbs(IEnumerable<string> allMlfbs, Tuple<string, string> property, IProductService productService)
        {
            var mlfbsThatNeed1 = allMlfbs.Where(mlfb => !productService.GetPropertyValueById(mlfb, property.Item1).IsNull);
            if (string.IsNullOrEmpty(property.Item2))
            {
                return mlfbsThatNeed1;
            }

            var mlfbsThatNeedNot2 = allMlfbs.Where(mlfb => productService.GetPropertyValueById(mlfb, property.Item2).AsBool());
            // Except also removes duplicate Mlfbs from the result.
            return mlfbsThatNeed1.Except(mlfbsThatNeedNot2);
        }

        public static IEnumerable<string> GetRemoteNetworksTypeValues()
        {
            return new[]
            {
                "RemoteNetworksConfigurator.ConnectionType.Product",
                "RemoteNetworksConfigurator.ConnectionType.Services"
            };
        }

        public static IEnumerable<string> GetRemoteNetworksValues()
        {
            return new[]
            {
                "RemoteNetworksConfigurator.RemoteNetworks.Scalance",
                "RemoteNetworksConfigurator.RemoteNetworks.Sinema"
            };
        }

        public static IEnumerable<string> GetSinemaProductsValues(IProductService productService)
        {
            return productService.GetArticlesForDeviceType("SinemaRemoteConnect");
        }

        public static IEnumerable<string> GetUnitConnectionValues()
        {
            return new[]
            {
                "RemoteNetworksConfigurator.ConnectionType.Mobile",
                "RemoteNetworksConfigurator.ConnectionType.Wired"
            };
        }

        private static IEnumerable<string> GetUnitDataTransmissionMobile()
        {
            return new[]
            {
                "RemoteNetworksConfigurator.DataTransmission.Gsm",
                "RemoteNetworksConfigurator.DataTransmission.Umts",
                "RemoteNetworksConfigurator.DataTransmission.Lte"
            };
        }

        /// <summary>
        /// Second step of the cascade: the chosen connection type decides which transmission keys
        /// are offered. An unset or unknown type gives an empty list.
        /// </summary>
        public static IEnumerable<string> GetUnitDataTransmissionValues(UserSelectionConfiguratorOptionalString connectionOption)
        {
            if (!connectionOption.HasValue)
            {
                return Enumerable.Empty<string>();
            }

            switch (connectionOption.Value)
            {
                case "RemoteNetworksConfigurator.ConnectionType.Mobile":
                    return GetUnitDataTransmissionMobile();
                case "RemoteNetworksConfigurator.ConnectionType.Wired":
                    return GetUnitDataTransmissionWired();
                default:
                    return Enumerable.Empty<string>();
            }
        }

        private static IEnumerable<string> GetUnitDataTransmissionWired()
        {
            return new[]
            {
                "RemoteNetworksConfigurator.DataTransmission.Adsl",
                "RemoteNetworksConfigurator.DataTransmission.Shdsl",
                "RemoteNetworksConfigurator.DataTransmission.Ethernet"
            };
        }

        /// <summary>
        /// Final step of the cascade. Both earlier choices must be set, although only the
        /// transmission key selects the mapping entry and so the property filter.
        /// </summary>
        public static IEnumerable<string> GetUnitDeviceValues(UserSelectionConfiguratorOptionalString connectionOption, UserSelectionConfiguratorOptionalString dataTransmission, IProductService productService)
        {
            if (!dataTransmission.HasValue)
            {
                return Enumerable.Empty<string>();
            }

            if (!connectionOption.HasValue)
            {
                return Enumerable.Empty<string>();
            }

            var allMlfbs = productService.GetArticlesForDeviceType("RemoteNetworksDevice");

            Tuple<string, string> id1And2;
            if (!DataTransmissionRouterMapping.TryGetValue(dataTransmission.Value, out id1And2))
            {
                return Enumerable.Empty<string>();
            }

            return GetFilteredMlfbs(allMlfbs, id1And2, productService);
        }

        /// <summary>
        /// Replaces every accessory child under the parent list with one new child per Mlfb, in the
        /// same order.
        /// </summary>
        public static void SetAntennaAccessories(IUserSelectionConfiguratorCore core, IGraph model, UserSelectionConfiguratorComposition compositionModel, List<string> accessoryMlfbList)
        {
            // The parent (single) of all accessories
            var parentList = StructureHelper.GetAntennaAccessoriesAccessoriesOption(model, compositionModel);

            // The children are copied into a list first because removing elements while
            // enumerating the live children could change the sequence being read.
            var listChildrenToRemove = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, parentList)
                .ToList();
            foreach (var listChild in listChildrenToRemove)
            {
                core.RemoveListElement(listChild);
            }

            // All new elements are added before any value is set, so the second read of the
            // ordered children can be indexed one to one with the input list. This assumes the
            // parent has no other children after the removal.
            var accessoryList = accessoryMlfbList.ToList();
            for (var i = 0; i < accessoryList.Count; i++)
            {
                core.AddNewListElement(parentList);
            }

            var listChildrenToSet = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, parentList)
                .ToList();
            for (var i = 0; i < accessoryList.Count; i++)
            {
                StructureHelper.GetAntennaAccessoryMlfbOption(model, listChildrenToSet[i]).Value = accessoryMlfbList[i];
            }
        }

        /// <summary>
        /// Fills the first antenna unit whose Mlfb option is still empty. If every unit already has
        /// a value, nothing changes and the accessories are not touched.
        /// </summary>
        public static void SetNewAntennaAccessoriesChild(IUserSelectionConfiguratorCore core, IGraph model, UserSelectionConfiguratorComposition compositionModel, Tuple<string, IEnumerable<string>> antennaAccessories)
        {
            var parentUnitList = StructureHelper.GetAntennaAccessoriesUnitList(model, compositionModel as UserSelectionConfiguratorListElement);

            var element = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, parentUnitList)
                .Where(e => !StructureHelper.GetAntennaAccessoriesMlfbOption(model, e).HasValue)
                .FirstOrDefault();

            if (element == null)
            {
                return;
            }

            StructureHelper.GetAntennaAccessoriesMlfbOption(model, element).Value = antennaAccessories.Item1;
            // The found element becomes the composition passed to SetAntennaAccessories, so its
            // accessories are rebuilt from Item2.
            SetAntennaAccessories(core, model, element, antennaAccessories.Item2.ToList());
        }

        /// <summary>
        /// Writes the chosen Mlfb into the first product unit without a value. If no such unit
        /// exists, the call does nothing.
        /// </summary>
        public static void SetSinemaRemoteConnectItem(IUserSelectionConfiguratorCore core, IGraph model, UserSelectionConfiguratorComposition compositionModel, string sinemaRemoteConnect)
        {
            var productUnits = StructureHelper.GeSinemaProductUnitsList(model);
            var element = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, productUnits)
                .Where(item => !StructureHelper.GetSinemaUnitProductsOption(model, item).HasValue)
                .FirstOrDefault();

            if (element == null)
            {
                return;
            }

            StructureHelper.GetSinemaUnitProductsOption(model, element).Value = sinemaRemoteConnect;
        }
    }
}
