/*
 * Builds the communication part of the ident configurator. It supplies the root node name, the
 * four pages and the article and triggered actions that run on the shared model. Every action that
 * reads the reader or device receives the same solution graph and current device that this factory
 * got. Both action lists are C# iterators, so nothing is built in the constructor. Each
 * enumeration creates fresh action objects and reads ModelInitializer, _solutionGraph and
 * _currentDevice at that moment.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.ArticleActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication.TriggeredActions;

namespace Cyravex.Talnedor.Product.IdentConfigurator.IdentCommunication
{
    class IdentCommunicationFactory : CommonIdentConfiguratorFactory
    {
        /// <summary>
        /// Solution graph handed unchanged to every action that has to resolve the reader or
        /// connected device.
        /// </summary>
        private readonly ISolutionGraph _solutionGraph;
        /// <summary>
        /// Device being configured, passed on together with _solutionGraph.
        /// </summary>
        private readonly Device _currentDevice;

        public IdentCommunicationFactory(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph, Device currentDevice)
            : base(serviceWrapper.ProductService)
        {
            _solutionGraph = solutionGraph;
            _currentDevice = currentDevice;
            // Only the iterator is stored here, and no action is constructed yet. The fields above
            // are read later, each time the sequence is enumerated.
            TriggeredActions = GetTriggeredActions(serviceWrapper);
            ArticleActions = GetArticleActions();
        }
        
        public override System.Collections.Generic.IEnumerable<IArticleAction> ArticleActions { get; }

        protected override string RootNodeName
        {
            // Its value, "RfidConfigurator", is also the prefix of the option value keys that the
            // actions compare against.
            get { return IdentCommunicationStructureNames.RootName; }
        }

        public override System.Collections.Generic.IEnumerable<ITriggeredAction> TriggeredActions { get; }

        /// <summary>
        /// Creates the pages in a fixed sequence: properties, communication, connection, overview.
        /// </summary>
        protected override void CreatePages(Cyravex.Graph.IGraph model, UserSelectionConfiguratorComposition root)
        {
            CreatePropertiesPage(model, root);
            CreateCommunicationPage(model, root);
            CreateConnectionPage(model, root);
            CreateOverviewPage(model, root);
        }

        /// <summary>
        /// Yields two new article action instances on every enumeration.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<IArticleAction> GetArticleActions()
        {
            yield return new CommunicationModuleArticles();
            yield return new CommunicationPageCables();
        }

        /// <summary>
        /// Yields fifteen actions in this order, and every enumeration yields new instances. The
        /// ones that need the reader or connected device get _solutionGraph and _currentDevice. The
        /// accessory, cable-visibility and count-hiding actions get only the wrapper and the model
        /// initializer.
        /// </summary>
        private System.Collections.Generic.IEnumerable<ITriggeredAction> GetTriggeredActions(ServiceWrapper serviceWrapper)
        {
            yield return new IdentCommunicationConnectionTypes(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new IdentCommunicationNonModuleConnections(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new IdentCommunicationModuleMlfbs(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new CommunicationModuleRequiredAccessories(serviceWrapper, ModelInitializer);
            yield return new CommunicationModuleAccessories(serviceWrapper, ModelInitializer);
            yield return new ConnectionBlockCablesVisibility(serviceWrapper, ModelInitializer);
            yield return new CommunicationCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new PowerCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new HybridCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new IdentCommunicationNonModuleConnectionCablesVisibility(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new IdentCommunicationNonModuleConnectionCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new IdentCommunicationCommunicationPageInfoTexts(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new HideCommunicationCountOption(serviceWrapper, ModelInitializer);
            yield return new CommunicationModuleCountDefault(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new HideAdditionalNetworkOptons(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
        }

    }
}
