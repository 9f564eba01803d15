/*
 * Works out antenna and interface counts for an IWLAN configuration graph, decides which
 * configurator variant the graph represents, and checks whether a given antenna may be offered for
 * the chosen device and country. The configurator type is inferred from which pages exist in the
 * graph, and several methods branch on it; in the system configurator, antenna and interface
 * counts can be reduced to one. Device and antenna data come from product properties read through
 * the product service, which is either passed in or fetched from the service locator. Image
 * creation turns an antenna count into a graphic presenter by way of an image type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image;
using Cyravex.Base.Prism.SelectionTool.BaseModules.Image.ValueObjects;
using Cyravex.Business.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.ServiceLocation;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Helper
{
    internal static class IwlanCalculationHelper
    {
        /// <summary>
        /// Returns null when the article number is null or empty, or when the count is not 1, 2 or
        /// 3, because no graphic meta infos exist for other counts.
        /// </summary>
        public static IGraphicPresenterArea CreateImage(ISolutionGraph solutionGraph, IProductService productService, ILogger logger, string mlfb, int count)
        {
            GraphicMetaInfos graphicMetaInfos = GetGraphicMetaInfos(solutionGraph, productService, logger, count);

            if (string.IsNullOrEmpty(mlfb) == false &&
                graphicMetaInfos != null)
            {
                return GraphicPresenterFactory.GetGraphicPresenter(mlfb, graphicMetaInfos);
            }

            return null;
        }

        /// <summary>
        /// Number of external antennas per radio interface for the selected device. Returns 0 when
        /// no device is set, when there are no interfaces (this also avoids dividing by zero), when
        /// the device reports internal antennas, or when it has no connection count.
        /// </summary>
        public static int GetAntennaCount(IwlanConfigurators configurator, IProductService productService, UserSelectionConfiguratorOptionalString deviceOption, int interfaceCount)
        {
            if (deviceOption.HasValue == false)
            {
                return 0;
            }

            if (interfaceCount == 0)
            {
                return 0;
            }

            // Any non-null internal antenna count, whatever its number, marks the device as having
            // internal antennas, so no external antennas are counted.
            if (productService.GetPropertyValueById(deviceOption.Value, "AntennaInternalCount").IsNull == false)
            {
                return 0;
            }

            var antennaConnectionCountValue = productService.GetPropertyValueById(deviceOption.Value, "AntennaConnectionsCount");

            if (antennaConnectionCountValue.IsNull)
            {
                return 0;
            }

            int antennaConnectionCount = antennaConnectionCountValue.AsInt();

            // Integer division spreads connections evenly over interfaces: 6 connections over 2
            // interfaces gives 3, and 5 over 2 gives 2.
            int antennaCount = antennaConnectionCount / interfaceCount;

            // The system configurator allows at most one antenna per interface, so 3 becomes 1.
            if (configurator == IwlanConfigurators.IwlanSystemConfigurator && antennaCount > 1)
            {
                antennaCount = 1;
            }

            return antennaCount;
        }

        /// <summary>
        /// Number of antenna connections a slot can take. The two configurator types compute this
        /// in different ways.
        /// </summary>
        public static int GetAvailableConnectionsCount(IGraph model, UserSelectionConfiguratorComposition antennaListElement)
        {
            if (GetConfiguratorType(model) == IwlanConfigurators.IwlanSystemConfigurator)
            {
                IProductService productService = ServiceLocator.Current.GetInstance<IProductService>();
                UserSelectionConfiguratorOptionalString deviceOption = IwlanStructureHelper.GetDeviceOptionForAntennaComposition(model, antennaListElement);
                // Passing the plain configurator type here means the system-only reductions in
                // GetInterfaceCount and the cap in GetAntennaCount are not applied, so the
                // device's real per-interface antenna count is returned.
                int interfaceCount = GetInterfaceCount(IwlanConfigurators.IwlanConfigurator, model, deviceOption);

                return GetAntennaCount(IwlanConfigurators.IwlanConfigurator, productService, deviceOption, interfaceCount);
            }

            // The antenna composition's parent is cast directly to a list; any other parent type
            // throws an InvalidCastException.
            var antennaList = (UserSelectionConfiguratorList)UserSelectionConfiguratorHelper.GetParent(model, antennaListElement);

            List<UserSelectionConfiguratorOptionalString> allAntennas = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaList)
                .Select(antennaElement => IwlanStructureHelper.GetAntennaOption(model, antennaElement))
                .ToList();

            UserSelectionConfiguratorOptionalString currentAntennaOption = IwlanStructureHelper.GetAntennaOption(model, antennaListElement);

            int currentIndex = allAntennas.IndexOf(currentAntennaOption);

            // The current slot counts itself, and each empty slot after it adds one until the next
            // filled slot. For slots [A, empty, empty, B] with A current, the result is 3.
            int count = 1;

            for (int i = currentIndex + 1; i < allAntennas.Count; i++)
            {
                if (allAntennas[i].HasValue)
                {
                    break;
                }

                count++;
            }

            return count;
        }

        /// <summary>
        /// Exactly one of the two pages must exist in the graph. If both exist or neither exists,
        /// no type can be chosen and an exception is thrown.
        /// </summary>
        public static IwlanConfigurators GetConfiguratorType(this IGraph model)
        {
            UserSelectionConfiguratorComposition systemConfiguratorPage = IwlanStructureHelper.GetSystemConfiguratorPage(model);
            UserSelectionConfiguratorComposition devicePage = IwlanStructureHelper.GetDevicePage(model);

            if (systemConfiguratorPage == null && devicePage != null)
            {
                return IwlanConfigurators.IwlanConfigurator;
            }

            if (systemConfiguratorPage != null && devicePage == null)
            {
                return IwlanConfigurators.IwlanSystemConfigurator;
            }

            throw new IwlanConfiguratorException("ConfiguratorType could not be defined");
        }

        /// <summary>
        /// Maps an antenna count to an image type: 1 gives a single antenna, 2 gives MIMO and 3
        /// gives MIMO 3T3R. Any other count yields null, which CreateImage passes on as null.
        /// </summary>
        private static GraphicMetaInfos GetGraphicMetaInfos(ISolutionGraph solutionGraph, IProductService productService, ILogger logger, int count)
        {
            switch (count)
            {
                case 1:
                    {
                        return new GraphicMetaInfos(solutionGraph, productService, logger, ImageTypes.Antenna);
                    }
                case 2:
                    {
                        return new GraphicMetaInfos(solutionGraph, productService, logger, ImageTypes.AntennaMimo);
                    }
                case 3:
                    {
                        return new GraphicMetaInfos(solutionGraph, productService, logger, ImageTypes.AntennaMimo3T3R);
                    }
                default:
                    {
                        return null;
                    }
            }
        }

        /// <summary>
        /// Returns 0 for a hidden or unset device. Otherwise the device's radio card count is used,
        /// except in the system configurator, where a device with at least one card counts as a
        /// single interface if it is not an access point, or if the Rcoax option is visible, set
        /// and true.
        /// </summary>
        public static int GetInterfaceCount(IwlanConfigurators configurator, IGraph model, UserSelectionConfiguratorOptionalString deviceOption)
        {
            if (deviceOption.Visible == false || deviceOption.HasValue == false)
            {
                return 0;
            }

            IProductService productService = ServiceLocator.Current.GetInstance<IProductService>();

            int interfaceCount = GetInterfaceCountInternal(deviceOption, productService);

            if (configurator == IwlanConfigurators.IwlanSystemConfigurator && interfaceCount > 0)
            {
                if (IsAccessPoint(model, deviceOption) == false)
                {
                    return 1;
                }

                UserSelectionConfiguratorOptionalBool needRcoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(model);

                if (needRcoaxOption.Visible && needRcoaxOption.HasValue && needRcoaxOption.Value)
                {
                    return 1;
                }
            }

            return interfaceCount;
        }

        /// <summary>
        /// Returns 0 when the property lookup returns null. Otherwise the value is converted with
        /// AsInt.
        /// </summary>
        private static int GetInterfaceCountInternal(UserSelectionConfiguratorOptionalString deviceOption, IProductService productService)
        {
            var radioCardsCountValue = productService.GetPropertyValueById(deviceOption.Value, "RadioCardsCount");

            if (null != radioCardsCountValue)
            {
                return radioCardsCountValue.AsInt();
            }

            return 0;
        }

        /// <summary>
        /// A device counts as an access point only when its parent element is named
        /// AccessPointComposition or AccessPointSelectorComposition.
        /// </summary>
        public static bool IsAccessPoint(IGraph model, UserSelectionConfiguratorOptionalString deviceOption)
        {
            UserSelectionConfiguratorBusinessObject parentElement = UserSelectionConfiguratorHelper.GetParent(model, deviceOption);

            return parentElement.Name == "AccessPointComposition" || parentElement.Name == "AccessPointSelectorComposition";
        }

        /// <summary>
        /// Decides whether an antenna may be chosen. It returns false when no country or device is
        /// set, or when the antenna has no licence for that device and country. In the system
        /// configurator, further checks follow. Other configurator types return true once the
        /// licence check passes.
        /// </summary>
        public static bool IsAntennaEnabled(IGraph model, IProductService productService, Dictionary<string, List<RadioLicenceObject>> radioLicences, UserSelectionConfiguratorOptionalString deviceOption, UserSelectionConfiguratorComposition antennaListElement, string antennaMlfb)
        {
            if (model == null || productService == null)
            {
                throw new ArgumentNullException();
            }

            UserSelectionConfiguratorOptionalString countryOption = IwlanStructureHelper.GetCountryIsoOption(model);

            if (countryOption.HasValue == false ||
                deviceOption.HasValue == false)
            {
                return false;
            }

            // The single antenna is wrapped in a list because the licence filter works on
            // candidate lists. An empty result means the antenna was filtered out.
            var antennaCandidates = new List<string>
            {
                antennaMlfb,
            };

            List<string> antennas = IwlanFilterHelper.FilterByAntennaLicence(productService, deviceOption.Value, countryOption.Value, antennaCandidates, radioLicences).ToList();

            if (antennas.Any() == false)
            {
                return false;
            }

            if (GetConfiguratorType(model) == IwlanConfigurators.IwlanSystemConfigurator)
            {
                UserSelectionConfiguratorOptionalBool needRcoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(model);

                if (needRcoaxOption != null)
                {
                    // RCoax antennas are excluded only when the option is visible and explicitly
                    // set to false. A hidden or unset option leaves them allowed.
                    if (needRcoaxOption.Visible && needRcoaxOption.HasValue && needRcoaxOption.Value == false)
                    {
                        if (productService.IsMemberOfArticleGroup(antennaMlfb, "RCoaxAntenna"))
                        {
                            return false;
                        }
                    }
                }

                int availableConnectionsCount = GetAvailableConnectionsCount(model, antennaListElement);
                int antennaConnectionsCount = productService.GetPropertyValueById(antennaMlfb, "AntennaConnectionsCount").AsInt();

                // The antenna must fit the connections its slot can take: an antenna needing 2
                // connections is allowed when 3 are available, but not when only 1 is.
                return antennaConnectionsCount <= availableConnectionsCount;
            }

            return true;
        }

        /// <summary>
        /// Returns null when no device is chosen. Otherwise returns true when the indoor placement
        /// filter keeps the device, and false when it removes it.
        /// </summary>
        public static bool? IsDeviceIndoor(UserSelectionConfiguratorOptionalString deviceOption, IProductService productService)
        {
            if (deviceOption == null || deviceOption.HasValue == false)
            {
                return null;
            }

            return IwlanFilterHelper.FilterByPlacement(productService, new List<string> { deviceOption.Value }, "IwlanConfigurator.Placement.Indoor").Any();
        }
    }
}
