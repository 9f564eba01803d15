/*
 * Fills the connection type option on the communication page. It uses the reader article number
 * found through the solution graph and the current device. When a reader is found, the option is
 * made visible and the base class derives the choices from that reader through the overridden
 * predicates. When no reader is found, a fixed pair of choices is offered.
 */
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication.TriggeredActions
{
    class IdentCommunicationConnectionTypes : ConnectionTypesBase
    {
        private readonly Device _currentDevice;
        private readonly ISolutionGraph _solutionGraph;

        public IdentCommunicationConnectionTypes(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper, modelInitializer)
        {
            _solutionGraph = solutionGraph;
            _currentDevice = currentDevice;
        }

        public override IEnumerable<string> Triggers
        {
            get { yield return "CommunicationPage"; }
        }

        /// <summary>
        /// In the branch without a reader, Visible is not touched, so the option keeps whatever
        /// visibility it already had.
        /// </summary>
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var readerMlfb = GetReaderMlfb(model);

            var connectionTypeOption = CommonStructureHelper.GetConnectionTypeOption(model);
            if (readerMlfb != null)
            {
                connectionTypeOption.Visible = true;
                var connectionTypes = GetConnectionTypes(model, readerMlfb);
                SetAvailableValuesAndTrySelectValue(connectionTypeOption, connectionTypes);
            }
            else
            {
                SetAvailableValuesAndTrySelectValue(connectionTypeOption, GetConnectionTypes());
            }
        }

        /// <summary>
        /// Fallback choices for when there is no reader: a foreign IO-Link master or a non-IO-Link
        /// module, in that order.
        /// </summary>
        protected IEnumerable<string> GetConnectionTypes()
        {
            yield return "RfidConfigurator.CommunicationPage.ConnectionType.ForeignIoLinkMaster";
            yield return "RfidConfigurator.CommunicationPage.ConnectionType.NonIoLinkModule";
        }

        protected override string GetReaderMlfb(IGraph model) => IdentCommunicationHelper.GetReaderMlfb(_solutionGraph, ServiceWrapper.ProductService, _currentDevice);

        /// <summary>
        /// True when the reader has at least one compatible communication module article number. An
        /// empty list gives false.
        /// </summary>
        protected override bool HasCommunicationModules(IGraph model, string readerMlfb)
        {
            return ServiceWrapper.GetCommunicationModuleMlfbs(readerMlfb).Any();
        }

        /// <summary>
        /// Checks the reader's non-module connection types, which are keyed under
        /// NonModuleConnection and not under ConnectionType. The result is true only if the foreign
        /// IO-Link master key is among them.
        /// </summary>
        protected override bool HasIoLink(IGraph model, string readerMlfb)
        {
            var nonModuleConnections = ServiceWrapper.GetNonModuleConnectionTypes(readerMlfb);
            if (!nonModuleConnections.Contains("RfidConfigurator.CommunicationPage.NonModuleConnection.ForeignIoLinkMaster"))
            {
                return false;
            }
            return true;
        }


        /// <summary>
        /// True when the reader has any non-module connection type at all.
        /// </summary>
        protected override bool HasNonModuleConnections(IGraph model, string readerMlfb)
        {
            return ServiceWrapper.GetNonModuleConnectionTypes(readerMlfb).Any();
        }

        /// <summary>
        /// Returns false for every reader and model.
        /// </summary>
        protected override bool ShowSiemensIoLinkMaster()
        {
            return false;
        }
    }
}
