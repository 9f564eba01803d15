/*
 * Builds devices for the S7-300 controller choice. CreateObligatoryDevicesWithArticles makes a
 * TelecontrolDevice with an order number that depends on the protocol. CreateTims adds a separate
 * S7_300 device for the TIM chosen in the model. CreateNetworkComponents places each selected
 * component into a device type found from the product catalog, and the base class then adds the
 * row's antennas. MainDevice is set only by CreateTims.
 */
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
    internal class S300DeviceCreator : DeviceCreator
    {
        private readonly ResultCalculatorBase _resultCalculator;

        public S300DeviceCreator(ResultCalculatorBase resultCalculator) : base(resultCalculator)
        {
            _resultCalculator = resultCalculator;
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

            // The obligatory article goes into a separate TelecontrolDevice, not into MainDevice.
            var deviceFactory = _resultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory("TelecontrolDevice", ResultCalculator.ResultSolutionGraph);
            var device = CreateDevice(deviceFactory, "TelecontrolDevice");

            var obligatoryArticleMlfb = GetObligatoryArticleMlfb();
            CreateArticle(deviceFactory, device, obligatoryArticleMlfb);
        }

        public override void CreateTims(BackgroundWorker worker)
        {
            if (worker.CancellationPending)
            {
                return;
            }

            var timOption = TelecontrolConfiguratorStructureHelper.GetTimOption(ResultCalculator.ActualModel);
            // Without a TIM selection no S7_300 device is created, and MainDevice keeps its
            // previous value.
            if (!timOption.HasValue)
            {
                return;
            }

            var deviceFactory = _resultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory("S7_300", ResultCalculator.ResultSolutionGraph);
            // Each call creates a new S7_300 device and replaces MainDevice.
            MainDevice = CreateDevice(deviceFactory, "S7_300");

            CreateArticle(deviceFactory, MainDevice, timOption.Value);
        }

        private string GetObligatoryArticleMlfb()
        {
            // For Iec60870 the empty string makes CreateArticle add nothing, so the
            // TelecontrolDevice stays without an article. Every other protocol gets the fixed
            // number.
            if (Protocol == "TelecontrolConfigurator.Protocol.Iec60870")
            {
                return string.Empty;
            }

            return "6NH7997-0CA55-0AA0";
        }

        public override void CreateNetworkComponents(BackgroundWorker worker)
        {
            if (worker.CancellationPending)
            {
                return;
            }

            var networkComponentsPage = TelecontrolConfiguratorStructureHelper.GetPage(ResultCalculator.ActualModel, "NetworkComponents");
            // A hidden page skips all component rows even if values remain selected.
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

        /// <summary>
        /// The returned device becomes the row's component. Antennas join it only if it is a
        /// NetworkSecurity device, so the antennas of a TelecontrolDevice row get devices of their
        /// own.
        /// </summary>
        private Device CreateComponent(string component)
        {
            var deviceType = GetDeviceTypeForComponent(component);
            var deviceFactory = _resultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory(deviceType, ResultCalculator.ResultSolutionGraph);
            var device = CreateDevice(deviceFactory, deviceType);

            CreateArticle(deviceFactory, device, component);
            return device;
        }

        /// <summary>
        /// Prefers TelecontrolDevice when the catalog lists it for the article. Every other case,
        /// including an article that lists neither type, falls back to NetworkSecurity, so a device
        /// is created for every component.
        /// </summary>
        private string GetDeviceTypeForComponent(string component)
        {
            var supportedDeviceTypes = _resultCalculator.ServiceWrapper.ProductService.GetDeviceTypesForArticle(component).Select(item => item.Name);
            if (supportedDeviceTypes.Contains("TelecontrolDevice"))
            {
                return "TelecontrolDevice";
            }

            return "NetworkSecurity";
        }
    }
}
