/*
 * Adapts the shared communication-page info text logic to this configurator. It re-runs when the
 * module article number, connection type or non-module connection changes, and it supplies the
 * reader from the solution graph.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication.TriggeredActions
{
    class IdentCommunicationCommunicationPageInfoTexts : CommunicationPageInfoTextsBase
    {
        private readonly ISolutionGraph _solutionGraph;
        private readonly Device _currentDevice;

        public IdentCommunicationCommunicationPageInfoTexts(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer)
        {
            _solutionGraph = solutionGraph;
            _currentDevice = currentDevice;
        }

        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CommunicationModuleMlfb";
                yield return "ConnectionType";
                yield return "NonModuleConnection";
            }
        }
        /// <summary>
        /// The model argument is ignored. The reader is resolved from the solution graph, the
        /// product service and the current device, so a reader chosen elsewhere in the solution is
        /// what counts.
        /// </summary>
        protected override string GetReaderMlfb(IGraph model) => IdentCommunicationHelper.GetReaderMlfb(_solutionGraph, ServiceWrapper.ProductService, _currentDevice);
    }
}
