/*
 * Builds devices for the ET200 SP controller choice. CreateObligatoryDevicesWithArticles requires
 * both a protocol and a network type, then makes a main device of the selected controller type
 * with one fixed article. CreateNetworkComponents walks the visible network-component rows.
 * Through CreateComponent, it puts each chosen component into a new NetworkSecurity device before
 * the base class adds the row's antennas.
 */
using System.ComponentModel;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Core.DeviceCreators
{
    internal class Et200SpDeviceCreator : DeviceCreator
    { 
        private readonly ResultCalculatorBase _resultCalculator;

        public Et200SpDeviceCreator(ResultCalculatorBase resultCalculator) : base(resultCalculator)
        {
            _resultCalculator = resultCalculator;
        }

        /// <summary>
        /// No catalog lookup decides the type here. Every component goes into a new NetworkSecurity
        /// device, and the row's antennas are added to it when its DeviceTypeId matches.
        /// </summary>
        private Device CreateComponent(string component)
        {
            var deviceFactory = _resultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory("NetworkSecurity", ResultCalculator.ResultSolutionGraph);
            var device = CreateDevice(deviceFactory, "NetworkSecurity");

            CreateArticle(deviceFactory, device, component);
            return device;
        }

        public override void CreateNetworkComponents(BackgroundWorker worker)
        {
            if (worker.CancellationPending)
            {
                return;
            }

            var networkComponentsPage = TelecontrolConfiguratorStructureHelper.GetPage(ResultCalculator.ActualModel, "NetworkComponents");
            // A hidden page means the user's component rows are ignored even if they still hold
            // values.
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
            // Each missing option adds its own error and stops. Protocol is checked first, so at
            // most one message is added per call.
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

            var deviceFactory = _resultCalculator.ServiceWrapper.DeviceFactoryService.GetFactory(DeviceType, ResultCalculator.ResultSolutionGraph);
            MainDevice = CreateDevice(deviceFactory, DeviceType);

            var obligatoryArticleMlfb = GetObligatoryArticleMlfb();
            CreateArticle(deviceFactory, MainDevice, obligatoryArticleMlfb);
        }

        /// <summary>
        /// The order number is fixed and does not depend on the protocol or the network type.
        /// </summary>
        private static string GetObligatoryArticleMlfb()
        {
            return "6GK7542-6VX00-0XE0";
        }
    }
}
