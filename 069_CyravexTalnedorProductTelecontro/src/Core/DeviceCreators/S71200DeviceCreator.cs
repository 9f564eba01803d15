/*
 * Builds the result devices for this controller's telecontrol configuration.
 * CreateObligatoryDevicesWithArticles checks protocol and network type, creates MainDevice, and
 * adds one of two things: a fixed article chosen from protocol and network type, or the
 * communication processor rows selected in the model. Any teleservice option follows.
 * CreateNetworkComponents adds network components, and CreateComponent makes a new NetworkSecurity
 * device for each one. Communication processors are attached to MainDevice, so MainDevice must
 * exist before CreateCommunicationProcessor runs.
 */
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.DeviceCreators
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class S71200DeviceCreator : DeviceCreator
    {
        private readonly ResultCalculatorBase _resultCalculator;

        public S71200DeviceCreator(ResultCalculatorBase resultCalculator) : base(resultCalculator)
        {
            _resultCalculator = resultCalculator;
        }

        /// <summary>
        /// Maps the protocol to a required article number. Dnp3 and Iec60870 have fixed ones and
        /// TelecontrolBasic depends on the network type; St7 and any other value yield an empty
        /// string.
        /// </summary>
        private string GetObligatoryArticleMlfb()
        {
            switch (Protocol)
            {
                case "TelecontrolConfigurator.Protocol.Dnp3":
                    return "6GK7243-1JX30-0XE0";
                case "TelecontrolConfigurator.Protocol.Iec60870":
                    return "6GK7243-1PX30-0XE0";
                case "TelecontrolConfigurator.Protocol.TelecontrolBasic":
                    return GetTelecontrolBasicCommunicationProcessor();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only TelephoneNetwork has a fixed processor for TelecontrolBasic. For example, IpDsl
        /// returns empty, which sends the caller to the processor rows selected in the model.
        /// </summary>
        private string GetTelecontrolBasicCommunicationProcessor()
        {
            if (string.IsNullOrEmpty(NetworkType))
            {
                return string.Empty;
            }

            // ReSharper disable once ConvertIfStatementToReturnStatement
            if (NetworkType == "TelecontrolConfigurator.NetworkType.TelephoneNetwork")
            {
                return "6GK7243-1BX30-0XE0";
            }

            return string.Empty;
        }

        public override void CreateObligatoryDevicesWithArticles(BackgroundWorker worker)
        {
            if (string.IsNullOrEmpty(Protocol))
            {
                ResultCalculator.ErrorMessages.Add(Constants.Constants.ErrorMessages.NoProtocolAvailable);
                return;
            }

            if (string.IsNullOrEmpty(NetworkType))
            {
                ResultCalculator.ErrorMessages.Add(Constants.Constants.ErrorMessages.NoNetworkTypeAvailable);
                return;
            }

            // Cancellation is checked after validation, so a missing protocol or network type is
            // still reported when the worker is cancelled.
            if (worker.CancellationPending)
            {
                return;
            }

            var deviceFactory = _resultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory(DeviceType, ResultCalculator.ResultSolutionGraph);
            MainDevice = CreateDevice(deviceFactory, DeviceType);
            var obligatoryArticle = GetObligatoryArticleMlfb();

            // Example: TelecontrolBasic with TelephoneNetwork gives 6GK7243-1BX30-0XE0 and takes
            // the else branch. TelecontrolBasic with IpDsl, or any St7 selection, gives an empty
            // string and uses the selected processor rows instead.
            if ((Protocol == "TelecontrolConfigurator.Protocol.TelecontrolBasic" || Protocol == "TelecontrolConfigurator.Protocol.St7") && string.IsNullOrEmpty(obligatoryArticle))
            {
                CreateCommunicationProcessorWithAntenna();
            }
            else
            {
                CreateArticle(deviceFactory, MainDevice, obligatoryArticle);
            }

            // Added after either branch whenever the model holds a teleservice choice.
            var teleserviceOption = TelecontrolConfiguratorStructureHelper.GetTeleserviceOption(ResultCalculator.ActualModel);
            if (teleserviceOption.HasValue)
            {
                CreateArticle(deviceFactory, MainDevice, teleserviceOption.Value);
            }
        }

        private void CreateCommunicationProcessorWithAntenna()
        {
            var cpWithAntennasList = TelecontrolConfiguratorStructureHelper.GetAntennaCableListOption(ResultCalculator.ActualModel);
            // With no processor list in the model, no processor article is created and nothing is
            // added to ErrorMessages.
            if (cpWithAntennasList == null)
            {
                return;
            }

            var communicationProcessorOptionsWithArticlesRows = UserSelectionConfiguratorListHelper.GetOrderedChildren(ResultCalculator.ActualModel, cpWithAntennasList).ToList();
            CreateArticleRowsDevices(communicationProcessorOptionsWithArticlesRows, CreateCommunicationProcessor);
        }

        /// <summary>
        /// Adds the article to the existing MainDevice through a device modifier instead of
        /// creating a new device, and returns MainDevice as the device for that row.
        /// </summary>
        private Device CreateCommunicationProcessor(string communicationProcessor)
        {
            var deviceModifier = _resultCalculator.ServiceWrapper.DeviceFactoryService.GetDeviceModifier(ResultCalculator.ResultSolutionGraph, MainDevice);
            CreateArticle(deviceModifier, communicationProcessor);
            return MainDevice;
        }

        public override void CreateNetworkComponents(BackgroundWorker worker)
        {
            if (worker.CancellationPending)
            {
                return;
            }

            var networkComponentsPage = TelecontrolConfiguratorStructureHelper.GetPage(ResultCalculator.ActualModel, "NetworkComponents");
            // When the NetworkComponents page is not visible, no network components are created.
            if (!networkComponentsPage.Visible)
            {
                return;
            }

            var networkComponentsList = TelecontrolConfiguratorStructureHelper.GetNetworkComponentAntennaItemsList(ResultCalculator.ActualModel);
            if (networkComponentsList == null)
            {
                return;
            }

            var networkComponentAntennaArticleRows = UserSelectionConfiguratorListHelper.GetOrderedChildren(ResultCalculator.ActualModel, networkComponentsList).ToList();

            CreateArticleRowsDevices(networkComponentAntennaArticleRows, CreateComponent);
        }

        /// <summary>
        /// Unlike processors, each component gets its own new device from the NetworkSecurity
        /// factory.
        /// </summary>
        private Device CreateComponent(string component)
        {
            var deviceFactory = _resultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory("NetworkSecurity", ResultCalculator.ResultSolutionGraph);
            var device = CreateDevice(deviceFactory, "NetworkSecurity");
            CreateArticle(deviceFactory, device, component);
            return device;
        }
    }
}
