/*
 * Builds devices for the S7-400 controller choice. CreateObligatoryDevicesWithArticles makes a
 * TelecontrolDevice with a fixed software article. CreateTims adds an S7_400 device whose TIM
 * article is looked up by protocol in S7400Constants. CreateNetworkComponents walks the visible
 * component rows and places each component into a device type taken from the catalog. Unlike S300,
 * a component that fits neither known type gets no device, and network components are skipped
 * entirely when no network type is set.
 */
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Constants;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.DeviceCreators
{
    internal class S400DeviceCreator : DeviceCreator
    {
        private readonly ResultCalculatorBase _resultCalculator;

        public S400DeviceCreator(ResultCalculatorBase resultCalculator) : base(resultCalculator)
        {
            _resultCalculator = resultCalculator;
        }

        private Device CreateComponent(string networkComponent)
        {
            var networkComponentDeviceType = GetNetworkComponentDeviceType(networkComponent);

            // Returning null leaves the row without a component device, so the base class creates
            // a fresh NetworkSecurity device for each antenna copy instead.
            if (string.IsNullOrEmpty(networkComponentDeviceType))
            {
                return null;
            }

            var deviceFactory = _resultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory(networkComponentDeviceType, ResultCalculator.ResultSolutionGraph);
            var device = CreateDevice(deviceFactory, networkComponentDeviceType);

            CreateArticle(deviceFactory, device, networkComponent);
            return device;
        }

        public override void CreateNetworkComponents(BackgroundWorker worker)
        {
            if (worker.CancellationPending)
            {
                return;
            }

            // Without a network type nothing is built and no error is recorded here;
            // CreateObligatoryDevicesWithArticles reports the missing value.
            if (string.IsNullOrEmpty(NetworkType))
            {
                return;
            }

            var networkComponentsPage = TelecontrolConfiguratorStructureHelper.GetPage(ResultCalculator.ActualModel, "NetworkComponents");
            if (!networkComponentsPage.Visible)
            {
                return;
            }

            var antennaItems = TelecontrolConfiguratorStructureHelper.GetNetworkComponentAntennaItemsList(ResultCalculator.ActualModel);

            if (antennaItems == null)
            {
                return;
            }

            var antennaItemRows = UserSelectionConfiguratorListHelper.GetOrderedChildren(ResultCalculator.ActualModel, antennaItems).ToList();
            CreateArticleRowsDevices(antennaItemRows, CreateComponent);
        }

        public override void CreateObligatoryDevicesWithArticles(BackgroundWorker worker)
        {
            if (string.IsNullOrEmpty(Protocol))
            {
                ResultCalculator.ErrorMessages.Add("TelecontrolConfigurator.ErrorMessage.NoProtocolAvailable");
                return;
            }

            if (string.IsNullOrEmpty(NetworkType))
            {
                ResultCalculator.ErrorMessages.Add("TelecontrolConfigurator.ErrorMessage.NoNetworkTypeAvailable");
                return;
            }

            if (worker.CancellationPending)
            {
                return;
            }

            // The software article goes into a separate TelecontrolDevice, not into MainDevice.
            var deviceFactory = _resultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory("TelecontrolDevice", ResultCalculator.ResultSolutionGraph);
            var device = CreateDevice(deviceFactory, "TelecontrolDevice");

            var softwareMlfb = GetSoftwareMlfb();
            CreateArticle(deviceFactory, device, softwareMlfb);
        }

        public override void CreateTims(BackgroundWorker worker)
        {
            if (worker.CancellationPending)
            {
                return;
            }

            // The table is keyed by the Protocol value read at construction. A protocol with no
            // entry, or with an empty entry, gets no TIM device, and MainDevice is left unchanged.
            if (!S7400Constants.NetworkTypeTimModules.TryGetValue(Protocol, out var timArticle))
            {
                return;
            }

            if (string.IsNullOrEmpty(timArticle))
            {
                return;
            }

            var deviceFactory = _resultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory("S7_400", ResultCalculator.ResultSolutionGraph);
            // Replaces MainDevice with a new S7_400 device on each call.
            MainDevice = CreateDevice(deviceFactory, "S7_400");

            CreateArticle(deviceFactory, MainDevice, timArticle);
        }

        private string GetNetworkComponentDeviceType(string networkComponent)
        {
            // ToList reads the catalog once for both Contains checks.
            var supportedDeviceTypes = _resultCalculator.ServiceWrapper.ProductService.GetDeviceTypesForArticle(networkComponent).Select(item => item.Name).ToList();

            // TelecontrolDevice wins when the catalog lists both types for the article. For
            // example, an article listing only NetworkSecurity gets a NetworkSecurity device,
            // while one listing neither gets an empty string and no device.
            if (supportedDeviceTypes.Contains("TelecontrolDevice"))
            {
                return "TelecontrolDevice";
            }

            if (supportedDeviceTypes.Contains("NetworkSecurity"))
            {
                return "NetworkSecurity";
            }

            return string.Empty;
        }

        /// <summary>
        /// The number is fixed for every protocol, unlike the S300 creator, which drops it for
        /// Iec60870.
        /// </summary>
        private static string GetSoftwareMlfb()
        {
            return "6NH7997-0CA55-0AA0";
        }
    }
}
