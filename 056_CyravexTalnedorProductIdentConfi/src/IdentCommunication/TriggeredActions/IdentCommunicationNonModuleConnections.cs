/*
 * Supplies the non-module connection types offered on the communication page, re-evaluated on page
 * entry and on connection type changes. Candidates depend on whether a reader article number
 * exists and on which device it is connected to. Types ending in "DirectOrSwitch" are always
 * removed.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication.TriggeredActions
{
    class IdentCommunicationNonModuleConnections : NonModuleConnectionsBase
    {
        private readonly ISolutionGraph _solutionGraph;
        private readonly Device _currentDevice;

        public IdentCommunicationNonModuleConnections(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer)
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
        /// Applies the suffix filter to every candidate source. For example, the full list still
        /// has its "DirectOrSwitch" entries taken out when there is no reader.
        /// </summary>
        protected override IEnumerable<string> GetAvailableValues(IGraph model, string readerMlfb)
        {
            return GetNonModuleConnectionTypes(model, readerMlfb)
                .Where(ct => !ct.EndsWith("DirectOrSwitch"));
        }

        /// <summary>
        /// Order of checks: without a reader, or without a connected device, every known type is
        /// offered. A connected device of type "RfidSystems" goes through
        /// GetNonModuleConnectionTypesRfid. Any other connected device gets the reader's own types.
        /// </summary>
        private IEnumerable<string> GetNonModuleConnectionTypes(IGraph model, string readerMlfb)
        {
            if (readerMlfb == null)
            {
                return ServiceWrapper.GetAllNonModuleConnectionTypes();
            }
            var connectedDevice = IdentCommunicationHelper.GetConnectedDevice(_solutionGraph, ServiceWrapper.ProductService, _currentDevice);
            if (connectedDevice == null)
            {
                return ServiceWrapper.GetAllNonModuleConnectionTypes();
            }
            if (connectedDevice.DeviceTypeId == "RfidSystems")
            {
                return GetNonModuleConnectionTypesRfid(model, readerMlfb);
            }
            return ServiceWrapper.GetNonModuleConnectionTypes(readerMlfb);
        }

        /// <summary>
        /// Returns the reader's types, the same result as the last line of
        /// GetNonModuleConnectionTypes.
        /// </summary>
        private IEnumerable<string> GetNonModuleConnectionTypesRfid(IGraph model, string readerMlfb)
        {
            return ServiceWrapper.GetNonModuleConnectionTypes(readerMlfb);
        }

        protected override string GetReaderMlfb(IGraph model) => IdentCommunicationHelper.GetReaderMlfb(_solutionGraph, ServiceWrapper.ProductService, _currentDevice);

        /// <summary>
        /// Returns true for every reader, including null.
        /// </summary>
        protected override bool ShowReader(string readerMlfb)
        {
            return true;
        }
    }
}
