/*
 * Base for the per-controller builders that turn the user's selection model into devices and
 * articles of the result solution. Create picks a subclass by the controller string. The
 * constructor reads Controller, Protocol and NetworkType from the model once, so an existing
 * creator does not see later model changes. Subclasses call CreateArticleRowsDevices, which walks
 * each network-component row and lets the subclass build the row's component device. It then adds
 * the row's antennas and accessories through CreateAllAntennasWithAccessory and
 * CreateAntennaWithCable. The CreateArticle overloads skip null or empty order numbers, so an
 * empty number from a subclass adds no article.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.DeviceCreators
{
    public abstract class DeviceCreator
    {
        protected DeviceCreator(ResultCalculatorBase resultCalculator)
        {
            ResultCalculator = resultCalculator;
            SetFields();
        }

        protected string DeviceType { get; private set; }
        protected Device MainDevice { get; set; }
        protected string NetworkType { get; private set; }
        protected string Protocol { get; private set; }
        protected ResultCalculatorBase ResultCalculator { get; }

        /// <summary>
        /// Any string not in the switch yields null rather than throwing, so a caller gets no
        /// creator for an unknown controller.
        /// </summary>
        public static DeviceCreator Create(string deviceType, ResultCalculatorBase resultCalculator)
        {
            switch (deviceType)
            {
                case "S7_1200":
                    return new S71200DeviceCreator(resultCalculator);
                case "S7_300":
                    return new S300DeviceCreator(resultCalculator);
                case "S7_400":
                    return new S400DeviceCreator(resultCalculator);
                case "ET200_SP":
                    return new Et200SpDeviceCreator(resultCalculator);
                case "CompactRtu":
                    return new CompactRtuDeviceCreator(resultCalculator);
                default:
                    return null;
            }
        }

        public abstract void CreateNetworkComponents(BackgroundWorker worker);
        public abstract void CreateObligatoryDevicesWithArticles(BackgroundWorker worker);

        /// <summary>
        /// For each antenna row that has an order number, adds that antenna with every accessory of
        /// the row as many times as the row's factor. For example, factor 2 with two accessories
        /// gives two antenna articles and four accessory articles. Rows without an order number are
        /// skipped whatever their factor, and a factor of 0 adds nothing.
        /// </summary>
        private void CreateAllAntennasWithAccessory(List<UserSelectionConfiguratorListElement> antennaOptionRows, Device componentDevice)
        {
            foreach (var row in antennaOptionRows)
            {
                var antennasFactorOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasFactorOption(ResultCalculator.ActualModel, row);
                var antennaMlfbOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasMlfbOption(ResultCalculator.ActualModel, row);

                if (antennaMlfbOption.HasValue)
                {
                    var antennasAccessoriesList = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasAccessoriesList(ResultCalculator.ActualModel, row);
                    // Select is deferred, so the accessory list is read from the model again for
                    // every copy of the antenna.
                    var accessories =
                        UserSelectionConfiguratorListHelper.GetOrderedChildren(ResultCalculator.ActualModel, antennasAccessoriesList)
                                                            .Select(item => TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasAccessoriesMlfbOption(ResultCalculator.ActualModel, item).Value);

                    for (var amount = 0; amount < antennasFactorOption.Value; amount++)
                    {
                        CreateAntennaWithCable(antennaMlfbOption.Value, accessories, componentDevice);
                    }
                }
            }
        }

        private void CreateAntennaWithCable(string antenna, IEnumerable<string> accessories, Device componentDevice)
        {
            var factory = ResultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory("NetworkSecurity", ResultCalculator.ResultSolutionGraph);

            // Antennas go into the row's component device only when it is a NetworkSecurity
            // device. Otherwise, including a null component, each call makes a new NetworkSecurity
            // device, so factor 3 without a component yields three devices.
            var device = componentDevice != null && componentDevice.DeviceTypeId == "NetworkSecurity"
                ? componentDevice
                : CreateDevice(factory, "NetworkSecurity");
            var deviceModifier = ResultCalculator.ServiceWrapper.DeviceFactoryService.GetDeviceModifier(ResultCalculator.ResultSolutionGraph, device);
            CreateArticle(deviceModifier, antenna);
            
            foreach (var accessory in accessories)
            {
                CreateArticle(deviceModifier, accessory);
            }
        }

        /// <summary>
        /// Both overloads return null and add nothing when the order number is null or empty.
        /// </summary>
        protected Article CreateArticle(IDeviceModifier deviceModifier, string mlfb)
        {
            return string.IsNullOrEmpty(mlfb) ? null : deviceModifier.AddArticleToAnySlot(mlfb);
        }

        protected Article CreateArticle(IDeviceFactory deviceFactory, Device device, string mlfb)
        {
            return string.IsNullOrEmpty(mlfb) ? null : deviceFactory.AddArticle(mlfb);
        }

        protected void CreateArticleRowsDevices(List<UserSelectionConfiguratorListElement> articleRows, Func<string, Device> createComponent)
        {
            foreach (var articleRow in articleRows)
            {
                var componentOption = TelecontrolConfiguratorStructureHelper.GetAntennaItemOption(ResultCalculator.ActualModel, articleRow, "Component");
                Device device = null;
                // A hidden component option is ignored even if it holds a value, and the row's
                // antennas then get devices of their own.
                if (componentOption.HasValue && componentOption.Visible)
                    device = createComponent(componentOption.Value);

                var antennasList = TelecontrolConfiguratorStructureHelper.GetAntennaItemAntennasList(ResultCalculator.ActualModel, articleRow);
                var antennaRows = UserSelectionConfiguratorListHelper.GetOrderedChildren(ResultCalculator.ActualModel, antennasList).ToList();
                CreateAllAntennasWithAccessory(antennaRows, device);
            }
        }

        protected Device CreateDevice(IDeviceFactory deviceFactory, string deviceType)
        {
            // The device type key is turned into its display text before the factory creates the
            // device in the main project.
            var deviceTypeText = ResultCalculator.ServiceWrapper.GetDeviceTypeText(deviceType);
            return deviceFactory.CreateDevice(ResultCalculator.MainProject, deviceTypeText);
        }

        /// <summary>
        /// Does nothing unless overridden; the S300 and S400 creators override it.
        /// </summary>
        public virtual void CreateTims(BackgroundWorker worker)
        { }

        /// <summary>
        /// Subclasses treat a null or empty result as an unset option.
        /// </summary>
        private void SetFields()
        {
            DeviceType = TelecontrolConfiguratorStructureHelper.TryGetValueFromOption(ResultCalculator.ActualModel, "System", "Controller");
            Protocol = TelecontrolConfiguratorStructureHelper.TryGetValueFromOption(ResultCalculator.ActualModel, "System", "Protocol");
            NetworkType = TelecontrolConfiguratorStructureHelper.TryGetValueFromOption(ResultCalculator.ActualModel, "System", "NetworkType");
        }
    }
}
