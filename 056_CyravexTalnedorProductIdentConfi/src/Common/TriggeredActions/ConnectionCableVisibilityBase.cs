/*
 * Decides whether the model's connection cable group is shown, and lists four option names as its
 * triggers. Execute shows the group when a foreign IO-Link master is selected. Otherwise it asks
 * the service wrapper whether connection cables exist for the reader article number from the
 * derived class and the current communication module.
 */
namespace Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions
{
    using System.Collections.Generic;

    using Cyravex.Business.SelectionTool.Model;
    using Cyravex.Graph;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
    using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
    using Cyravex.Talnedor.Product.IdentConfigurator.Core;
    using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

    internal abstract class ConnectionCableVisibilityBase : CommonSystemTriggeredAction
    {
        protected ConnectionCableVisibilityBase(
            ServiceWrapper serviceWrapper,
            IModelInitializer modelInitializer,
            ISolutionGraph solutionGraph,
            Device currentDevice)
            : base(serviceWrapper, modelInitializer, solutionGraph, currentDevice)
        {
        }

        /// <inheritdoc />
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CommunicationModuleMlfb";
                yield return "NonModuleConnection";
                yield return "ConnectionType";
                yield return "IdentCommunicationDevice";
            }
        }

        /// <inheritdoc />
        public override void Execute(IGraph model, IEnumerable<UserSelectionConfiguratorBusinessObject> changedOptions)
        {
            var connectionCableGroup = CommonStructureHelper.GetConnectionCableGroup(model);
            var linkMasterSelected = CommonStructureHelper.IsForeignIoLinkSelected(model);
            // A foreign IO-Link master selection is enough on its own, and because ||
            // short-circuits, HasConnectionCables is not called in that case.
            connectionCableGroup.Visible = linkMasterSelected || this.HasConnectionCables(model);
        }

        /// <summary>
        /// Derived classes return the reader article number; null means there is no reader, and
        /// HasConnectionCables then returns false.
        /// </summary>
        protected abstract string GetReaderMlfb(IGraph model);

        private bool HasConnectionCables(IGraph model)
        {
            var readerIdent = this.GetReaderMlfb(model);
            // The inherited helper returns a tuple: Item1 is the communication module ident and
            // Item2 is the flag used here as reader visibility.
            var communicationModuleAndVisibility = this.GetCommunicationModuleAndVisiblity(model);
            var communicationModuleIdent = communicationModuleAndVisibility.Item1;
            var readerVisible = communicationModuleAndVisibility.Item2;
            // The checks stop at the first false. The service lookup therefore runs only when
            // there is a reader ident, the flag is true and the module ident is non-empty.
            return readerIdent != null
                   && readerVisible
                   && !string.IsNullOrEmpty(communicationModuleIdent)
                   && this.ServiceWrapper.HasConnectionCableSelection(readerIdent, communicationModuleIdent);
        }
    }
}
