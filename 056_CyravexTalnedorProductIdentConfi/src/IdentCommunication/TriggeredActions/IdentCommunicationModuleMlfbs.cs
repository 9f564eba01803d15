/*
 * Computes the communication module article numbers that can be offered. It starts from the
 * reader's compatible modules, or from all articles of the current device type when there is no
 * reader. That list is then narrowed by the selected connection type and by each module's
 * preferred device type. Show keeps the option visible only when a module connection is chosen and
 * at least one value survives the filtering.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication.TriggeredActions
{
    class IdentCommunicationModuleMlfbs : CommunicationModuleMlfbsBase
    {
        private readonly ISolutionGraph _solutionGraph;
        private readonly Device _currentDevice;

        public IdentCommunicationModuleMlfbs(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer)
        {
            _solutionGraph = solutionGraph;
            _currentDevice = currentDevice;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CommunicationPage";
                yield return "ConnectionType";
            }
        }

        /// <summary>
        /// The two branches differ only in where the candidates come from. Both pass them through
        /// the same two filters, first by connection type and then by device type.
        /// </summary>
        protected override IEnumerable<string> GetAvailableValues(IGraph model, string readerMlfb)
        {
            if (readerMlfb == null)
            {
                var allIdentCommunicationModules = ServiceWrapper.ProductService.GetArticlesForDeviceType(_currentDevice.DeviceTypeId);
                return GetFilteredByDeviceType(GetFilteredByConnectionType(model, allIdentCommunicationModules));
            }
            var communicationModules = ServiceWrapper.GetCommunicationModuleMlfbs(readerMlfb).ToList();
            return GetFilteredByDeviceType(GetFilteredByConnectionType(model, communicationModules));
        }

        /// <summary>
        /// Keeps only CommunicationModule group members and splits off the IO-Link masters. With no
        /// connection type selected the result is empty. The IO-Link-master connection type gives
        /// only the masters, and any other type gives the rest. For example, with modules A and B
        /// where B is a master, the master type gives [B] and any other type gives [A]. Except also
        /// drops duplicate entries.
        /// </summary>
        private IEnumerable<string> GetFilteredByConnectionType(IGraph model, IEnumerable<string> allArticles)
        {
            UserSelectionConfiguratorOptionalString connectionTypeOption = CommonStructureHelper.GetConnectionTypeOption(model);
            List<string> allCommunnicationModules = allArticles.Where(IsCommunicationModule).ToList();
            List<string> siemensIoLinkMasters = allCommunnicationModules.Where(IsIoLinkMaster).ToList();
            if (!connectionTypeOption.HasValue)
            {
                return Enumerable.Empty<string>();
            }
            if (connectionTypeOption.ValueIsEqualTo("RfidConfigurator.CommunicationPage.ConnectionType.SiemensIoLinkMaster"))
            {
                return GetSortedCommunicationMlfbs(siemensIoLinkMasters);
            }
            List<string> commonModules = allCommunnicationModules.Except(siemensIoLinkMasters).ToList();
            return GetSortedCommunicationMlfbs(commonModules);
        }

        /// <summary>
        /// Lazy filter: HasAllowedDeviceType queries the product service again each time the result
        /// is enumerated.
        /// </summary>
        private IEnumerable<string> GetFilteredByDeviceType(IEnumerable<string> mlfbs)
        {
            return mlfbs.Where(HasAllowedDeviceType);
        }

        protected override string GetReaderMlfb(IGraph model) => IdentCommunicationHelper.GetReaderMlfb(_solutionGraph, ServiceWrapper.ProductService, _currentDevice);

        /// <summary>
        /// Keeps a module only when its preferred device type is exactly "IdentCommunication".
        /// </summary>
        private bool HasAllowedDeviceType(string mlfb)
        {
            string deviceType = CommunicationModuleDeviceTypeHelper.GetPreferableDeviceType(mlfb, ServiceWrapper.ProductService);
            return deviceType == "IdentCommunication";
        }

        private bool IsCommunicationModule(string mlfb) => ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, "CommunicationModule");

        private bool IsIoLinkMaster(string mlfb) => ServiceWrapper.ProductService.IsMemberOfArticleGroup(mlfb, "IoLinkMaster");

        /// <summary>
        /// The readerMlfb argument plays no part in this decision.
        /// </summary>
        protected override bool Show(bool communicationModuleSelected, string readerMlfb, IEnumerable<string> availableValues)
        {
            return (communicationModuleSelected && availableValues.Any());
        }
    }
}
