/*
 * Adapts the shared non-module connection cable visibility logic. It adds a trigger on module
 * selection and resolves the reader from the solution graph.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Graph;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication.TriggeredActions
{
    class IdentCommunicationNonModuleConnectionCablesVisibility : NonModuleConnectionCablesVisibilityBase
    {
        private readonly ISolutionGraph _solutionGraph;
        private readonly Device _currentDevice;

        public IdentCommunicationNonModuleConnectionCablesVisibility(ServiceWrapper serviceWrapper, IModelInitializer modelInitializer, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper, modelInitializer)
        {
            _solutionGraph = solutionGraph;
            _currentDevice = currentDevice;
        }

        /// <summary>
        /// Yields CommunicationModuleMlfb first and then every base trigger. The base triggers
        /// therefore still fire, and a module change also re-evaluates cable visibility.
        /// </summary>
        public override IEnumerable<string> Triggers
        {
            get
            {
                yield return "CommunicationModuleMlfb";
                foreach (var trigger in base.Triggers)
                {
                    yield return trigger;
                }
            }
        }
        /// <summary>
        /// The model argument is ignored. The reader comes from the solution graph and the current
        /// device.
        /// </summary>
        protected override string GetReaderMlfb(IGraph model) => IdentCommunicationHelper.GetReaderMlfb(_solutionGraph, ServiceWrapper.ProductService, _currentDevice);
    }
}
