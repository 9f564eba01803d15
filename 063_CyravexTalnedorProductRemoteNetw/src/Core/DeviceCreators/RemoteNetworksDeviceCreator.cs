/*
 * Builds devices and articles in the result graph from the user's selections. Sinema product rows
 * are handled first, one device each, and then each network unit row becomes as many devices as
 * its unit factor. Each network-unit device gets its main article, the accessories flagged as
 * ordered, and, if the antenna accessories list is visible, the antenna unit articles with their
 * accessories. All reads come from the calculator's ActualModel and all output goes into its
 * ResultSolutionGraph, so Create should run once the selections are settled.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core.DeviceCreators
{
    public class RemoteNetworksDeviceCreator
    {
        public RemoteNetworksDeviceCreator(ResultCalculatorBase resultCalculator)
        {
            ResultCalculator = resultCalculator;
        }

        protected ResultCalculatorBase ResultCalculator { get; }

        /// <summary>
        /// Cancellation is looked at only here, before any device exists, so a pending request
        /// leaves the graph untouched.
        /// </summary>
        public void Create(BackgroundWorker worker)
        {
            if (worker.CancellationPending) return;

            CreateSinemaRemoteConnects();

            var networkUnitsList = StructureHelper.GetNetworkUnitsList(ResultCalculator.ActualModel);
            // Rows are visited in the model's child order, so devices are created in that same
            // order.
            var networkUnits = UserSelectionConfiguratorListHelper.GetOrderedChildren(ResultCalculator.ActualModel, networkUnitsList).ToList();
            foreach (var networkUnit in networkUnits)
            {
                UserSelectionConfiguratorOptionalInt units = StructureHelper.GetUnitFactorOption(ResultCalculator.ActualModel, networkUnit);
                var devicesMlfbOption = StructureHelper.GetDeviceOption(ResultCalculator.ActualModel, networkUnit);
                UserSelectionConfiguratorList accessoriesList = StructureHelper.GetAccessoriesList(ResultCalculator.ActualModel, networkUnit);
                // The ordered accessory list is built once per network unit and reused for every
                // copy of that unit's device.
                List<string> orderedAccessoriesMlfbs = GetOrderedAccessoriesMlfbs(accessoriesList).ToList();

                // Example: a unit factor of 3 with two ordered accessories gives three devices,
                // each with the main article plus two accessory articles, before any antenna
                // articles.
                for (int i = 0; i < units.Value; i++)
                {
                    // A fresh factory is fetched for every device, and all of them write into the
                    // same result graph.
                    IDeviceFactory deviceFactory = ResultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory(
                        "RemoteNetworksDevice",
                        ResultCalculator.ResultSolutionGraph);

                   var device= CreateDevice(deviceFactory, "RemoteNetworksDevice");

                    CreateArticle(deviceFactory, device,devicesMlfbOption.Value);
                    CreateAccessories(deviceFactory, device, orderedAccessoriesMlfbs);

                    CreateAntennaAccessories(networkUnit, device, deviceFactory);
                }
            }

            // The check counts every Device in the graph, Sinema ones included. CreateSinemaUnit
            // builds a device even for an article count of zero, so a single Sinema row is enough
            // to avoid the NoDevices message.
            if (!ResultCalculator.ResultSolutionGraph.GetIdentifiables<Device>().Any())
                ResultCalculator.ErrorMessages.Add(@"RemoteNetworksConfigurator.NoDevices");
        }

        private void CreateAccessories(IDeviceFactory factory, Device device, IEnumerable<string> orderedAccessoriesMlfbs)
        {
            foreach (string mlfb in orderedAccessoriesMlfbs)
            {
                CreateArticle(factory, device, mlfb);
            }
        }

        /// <summary>
        /// Returns early when the list is hidden, which SetAntennaAccessoriesVisibility does for a
        /// wired connection, so antenna rows left in the model then add nothing.
        /// </summary>
        private void CreateAntennaAccessories(
            UserSelectionConfiguratorListElement element,
            Device device,
            IDeviceFactory factory)
        {
            UserSelectionConfiguratorList accessories = StructureHelper.GetAntennaAccessoriesUnitList(ResultCalculator.ActualModel, element);

            if (!accessories.Visible) return;

            var units = UserSelectionConfiguratorListHelper.GetOrderedChildren(ResultCalculator.ActualModel, accessories).ToList();

            foreach (UserSelectionConfiguratorListElement unit in units)
            {
                var unitFactorOption = StructureHelper.GetAntennaAccessoriesUnitFactorOption(ResultCalculator.ActualModel, unit);
                var article = StructureHelper.GetAntennaAccessoriesMlfbOption(ResultCalculator.ActualModel, unit);
                UserSelectionConfiguratorList unitAccessories = StructureHelper.GetAntennaAccessoriesAccessoriesOption(ResultCalculator.ActualModel, unit);
                // Accessory values are gathered once per antenna unit without filtering, so every
                // listed accessory is added, while empty values are dropped later in
                // CreateArticle.
                List<string> accessoriesMlfb = UserSelectionConfiguratorListHelper.GetOrderedChildren(ResultCalculator.ActualModel, unitAccessories)
                    .ToList()
                    .Select(item => StructureHelper.GetAntennaAccessoryMlfbOption(ResultCalculator.ActualModel, item).Value)
                    .ToList();

                // Example: a factor of 2 with one article and three accessories adds 2 × (1 + 3) =
                // 8 articles.
                for (int i = 0; i < unitFactorOption.Value; i++)
                {
                    CreateArticle(factory, device, article.Value);
                    CreateAccessories(factory, device, accessoriesMlfb);
                }
            }
        }

        /// <summary>
        /// A null or empty mlfb adds nothing and returns null, so rows with no chosen part are
        /// skipped. Otherwise the article is added through the factory that made the device.
        /// </summary>
        protected Article CreateArticle(IDeviceFactory deviceFactory, Device device, string mlfb)
        {
            if(!string.IsNullOrEmpty(mlfb)) return deviceFactory.AddArticle(mlfb);
            return null;
        }

        /// <summary>
        /// The device name is the service wrapper's text for the type key, and the device is
        /// created in the calculator's main project.
        /// </summary>
        protected Device CreateDevice(IDeviceFactory deviceFactory, string deviceType)
        {
            string name = ResultCalculator.ServiceWrapper.GetDeviceTypeText(deviceType);
            return deviceFactory.CreateDevice(ResultCalculator.MainProject, name);
        }

        private void CreateSinemaRemoteConnects()
        {
            UserSelectionConfiguratorList productsList = StructureHelper.GeSinemaProductUnitsList(ResultCalculator.ActualModel);
            List<UserSelectionConfiguratorListElement> products = UserSelectionConfiguratorListHelper.GetOrderedChildren(ResultCalculator.ActualModel, productsList).ToList();

            foreach (UserSelectionConfiguratorListElement item in products)
            {
                var productCount = StructureHelper.GetSinemaUnitFactorOption(ResultCalculator.ActualModel, item);
                var productMlfb = StructureHelper.GetSinemaUnitProductsOption(ResultCalculator.ActualModel, item);

                CreateSinemaUnit(productCount.Value, productMlfb.Value);
            }
        }

        private void CreateSinemaUnit(int articleCount, string mlfb)
        {
            IDeviceFactory deviceFactory = ResultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory("SinemaRemoteConnect", ResultCalculator.ResultSolutionGraph);
            var device=CreateDevice(deviceFactory,"SinemaRemoteConnect");

            for (int i = 0; i < articleCount; i++)
            {
                CreateArticle(deviceFactory,device, mlfb);
            }
        }

        /// <summary>
        /// Keeps only accessories whose ordered flag has a value and is true, so an unset flag
        /// counts as not ordered. The result is lazy, which is why callers materialize it with
        /// ToList.
        /// </summary>
        private IEnumerable<string> GetOrderedAccessoriesMlfbs(UserSelectionConfiguratorList accessories)
        {
            IEnumerable<string> mlfbs = UserSelectionConfiguratorListHelper.GetOrderedChildren(ResultCalculator.ActualModel, accessories).ToList()
                .Where(accessory =>
                {
                    UserSelectionConfiguratorOptionalBool ordered = StructureHelper.GetAccessoryOrderedOption(ResultCalculator.ActualModel, accessory);
                    return ordered.HasValue && ordered.Value;
                })
                .Select(accessory => StructureHelper.GetAccessoryMlfbOption(ResultCalculator.ActualModel, accessory).Value);

            return mlfbs;
        }
    }
}
