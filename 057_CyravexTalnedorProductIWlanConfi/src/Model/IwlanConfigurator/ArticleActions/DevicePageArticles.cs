/*
 * Builds the article list for the device page. It yields the selected device, then the device's
 * accessories, then each interface's chosen antennas with their accessories. When an interface has
 * antenna connections left over, it also yields an rcoax article to fill them. Used connections
 * come from each antenna's "AntennaConnectionsCount" property in the product service, and they are
 * compared against IwlanCalculationHelper.GetAntennaCount. The method is a lazy iterator, so no
 * lookup runs until the result is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator.ArticleActions
{
    class DevicePageArticles : IArticleAction
    {
        private readonly ServiceWrapper _serviceWrapper;

        public DevicePageArticles(ServiceWrapper serviceWrapper)
        {
            _serviceWrapper = serviceWrapper;
        }

        public IEnumerable<Tuple<string, int>> GetArticles(IGraph model)
        {
            var devicePage = UserSelectionStructureHelper.GetPage(model, "DevicePage");
            var deviceComposition = IwlanStructureHelper.GetDeviceComposition(model, devicePage);
            var deviceOption = IwlanStructureHelper.GetDeviceOption(model, deviceComposition);
            // Without a selected device nothing is yielded, not even accessories.
            if (!deviceOption.HasValue)
            {
                yield break;
            }

            var isRedundantControllerOption = IwlanStructureHelper.GetControllerRedundantOption(model, deviceComposition);
            // A redundant controller is ordered twice; an option that is hidden, unset or false
            // gives a quantity of 1.
            var isRedundantController = isRedundantControllerOption.Visible &&
                                       isRedundantControllerOption.HasValue &&
                                       isRedundantControllerOption.Value;
            yield return Tuple.Create(deviceOption.Value, isRedundantController ? 2 : 1);

            var deviceAccessories = IwlanStructureHelper.GetAccessories(model, deviceComposition);

            foreach (var accessory in deviceAccessories)
            {
                yield return Tuple.Create(accessory.Item1, accessory.Item2);
            }

            var interfaceList = IwlanStructureHelper.GetInterfaceList(model, deviceOption);
            // ToList is needed because the loop below reads Count and compares each element
            // against the first one.
            var interfaces = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, interfaceList).ToList();
            foreach (var interfaceElement in interfaces)
            {
                // This counter resets for each interface, so free connections are worked out per
                // interface rather than across the whole device.
                var usedAntennaConnectionCount = 0;

                var antennaList = IwlanStructureHelper.GetAntennaListOption(model, interfaceElement);
                var antennae = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, antennaList);
                foreach (var antenna in antennae)
                {
                    var antennaOption = IwlanStructureHelper.GetAntennaOption(model, antenna);
                    // An antenna slot with no selection adds nothing to the articles or to the
                    // used connection count.
                    if (!antennaOption.HasValue)
                    {
                        continue;
                    }

                    var antennaCountOption = IwlanStructureHelper.GetDeviceOrAntennaCountOption(model, antennaOption);
                    // A missing, zero or negative count is treated as 1, so a selected antenna is
                    // yielded with a quantity of at least 1.
                    var antennaCount = antennaCountOption.HasValue && antennaCountOption.Value > 0
                        ? antennaCountOption.Value
                        : 1;

                    yield return Tuple.Create(antennaOption.Value, antennaCount);
                    var antennaAccessories = IwlanStructureHelper.GetAccessories(model, antenna);
                    foreach (var accessory in antennaAccessories)
                    {
                        yield return Tuple.Create(accessory.Item1, accessory.Item2);
                    }

                    // For example, an antenna with AntennaConnectionsCount 2 and a count of 3 adds
                    // 6 used connections.
                    usedAntennaConnectionCount += _serviceWrapper.ProductService
                        .GetPropertyValueById(antennaOption.Value, "AntennaConnectionsCount", false).AsInt() * antennaCount;
                }

                var needRcoaxOption = IwlanStructureHelper.GetNeedRcoaxOption(model);
                // When rcoax is needed, the sum from the antenna loop is discarded and the
                // interface counts as using one connection.
                if (needRcoaxOption.HasValue && needRcoaxOption.Value)
                {
                    usedAntennaConnectionCount = 1;
                }
                // Every interface after the first then counts zero used connections, so only the
                // first interface gives up a connection; the check compares against interfaces[0]
                // by reference.
                if (needRcoaxOption.HasValue && needRcoaxOption.Value && interfaces.Count > 1 && interfaceElement != interfaces[0])
                {
                    usedAntennaConnectionCount = 0;
                }

                // For example, if GetAntennaCount returns 4 and 1 connection is used, 3 are free
                // and the rcoax article below gets a quantity of 3. A result of zero or less adds
                // nothing.
                var freeAntennaConnectionCount = IwlanCalculationHelper.GetAntennaCount(IwlanConfigurators.IwlanConfigurator, _serviceWrapper.ProductService, deviceOption, interfaces.Count) - usedAntennaConnectionCount;
                if (freeAntennaConnectionCount > 0)
                {
                    var isIndoor = IwlanCalculationHelper.IsDeviceIndoor(deviceOption, _serviceWrapper.ProductService);
                    // When the helper returns no indoor or outdoor answer, no rcoax article is
                    // added.
                    if (isIndoor != null)
                    {
                        var indoor = isIndoor.Value;
                        // Indoor devices get the first article number, and all other devices get
                        // the second.
                        var rcoax = indoor ? "6GK5795-1TN00-1AA0" : "6GK5795-1TR10-0AA6";
                        yield return Tuple.Create(rcoax, freeAntennaConnectionCount);
                    }
                }
            }
        }
    }
}
