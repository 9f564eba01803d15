/*
 * Sets up the RFID variant of the ident configurator. It hands the product service to the common
 * factory base and supplies the RFID-specific pieces: the root node name, five pages built in a
 * fixed order, the article actions and the triggered actions. Both action lists are lazy iterators
 * stored in get-only properties, so the action objects are created only when a consumer enumerates
 * them. The triggered actions all receive the same service wrapper and the base's
 * ModelInitializer. Some also receive the solution graph and the current device captured by the
 * constructor.
 */
using System.Collections.Generic;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.ArticleActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Common.TriggeredActions;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.ArticleActions;
using Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions;
using AntennaArticles = Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.ArticleActions.AntennaArticles;
using TransponderArticles = Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.ArticleActions.TransponderArticles;
using ConnectionTypes = Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator.TriggeredActions.ConnectionTypes;

namespace Cyravex.Talnedor.Product.IdentConfigurator.RfidConfigurator
{
    /// <summary>
    /// Only the hooks shown here differ from the common factory; the rest of the configurator setup
    /// comes from CommonIdentConfiguratorFactory.
    /// </summary>
    internal class RfidConfiguratorFactory : CommonIdentConfiguratorFactory
    {
        /// <summary>
        /// Passed only to triggered actions that look beyond the current model, such as
        /// TransponderFilter, which resolves transponder devices through it.
        /// </summary>
        private readonly ISolutionGraph _solutionGraph;
        /// <summary>
        /// The device being configured. TransponderFilter, for example, checks its DeviceTypeId
        /// before doing any work.
        /// </summary>
        private readonly Device _currentDevice;

        /// <summary>
        /// The base receives only the ProductService taken from the wrapper. The whole wrapper is
        /// kept for the actions built in GetTriggeredActions.
        /// </summary>
        public RfidConfiguratorFactory(ServiceWrapper serviceWrapper, ISolutionGraph solutionGraph, Device currentDevice) : base(serviceWrapper.ProductService)
        {
            _solutionGraph = solutionGraph;
            _currentDevice = currentDevice;
            // GetTriggeredActions is an iterator, so this stores a deferred sequence. Its body
            // reads _solutionGraph, _currentDevice and ModelInitializer only when TriggeredActions
            // is enumerated. Each new enumeration runs it again and builds a new set of action
            // instances.
            TriggeredActions = GetTriggeredActions(serviceWrapper);
            // Deferred in the same way as TriggeredActions. Each enumeration yields new article
            // action objects.
            ArticleActions = GetArticleActions();
        }

        /// <summary>
        /// Assigned once in the constructor. It has no setter, so subclasses or callers cannot
        /// replace the list afterwards.
        /// </summary>
        public override IEnumerable<IArticleAction> ArticleActions { get; }

        /// <summary>
        /// The same prefix appears in option keys used by the actions, such as
        /// "RfidConfigurator.CommunicationPage.NonModuleConnection.ForeignIoLinkMaster" in
        /// ConnectionTypes.
        /// </summary>
        protected override string RootNodeName => "RfidConfigurator";
        public override IEnumerable<ITriggeredAction> TriggeredActions { get; }

        /// <summary>
        /// Pages are created in the order the user sees them: properties, transponder and reader,
        /// communication, connection, and finally the overview.
        /// </summary>
        protected override void CreatePages(Cyravex.Graph.IGraph model, UserSelectionConfiguratorComposition root)
        {
            CreatePropertiesPage(model, root);
            CreateTransponderAndReaderPage(model, root);
            CreateCommunicationPage(model, root);
            CreateConnectionPage(model, root);
            CreateOverviewPage(model, root);
        }
        /// <summary>
        /// Static because none of the article actions needs constructor state. Each is built with
        /// its parameterless constructor.
        /// </summary>
        private static IEnumerable<IArticleAction> GetArticleActions()
        {
            // TransponderArticles and AntennaArticles resolve through the using aliases to the
            // RfidConfigurator.ArticleActions types. This keeps them from clashing with any
            // same-named type in the imported Common namespaces.
            yield return new TransponderArticles();
            yield return new ReaderArticles();
            yield return new AntennaArticles();
            yield return new HandheldArticles();
            yield return new CommunicationModuleArticles();
            yield return new CommunicationPageCables();
            yield return new ConnectionPageArticles();
        }

        /// <summary>
        /// Consumers receive the actions in this yield order. Actions that take _solutionGraph and
        /// _currentDevice need information outside the option model; the others work on the model
        /// and the product service alone.
        /// </summary>
        private IEnumerable<ITriggeredAction> GetTriggeredActions(ServiceWrapper serviceWrapper)
        {
            yield return new SetDefaultNumericValues(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new InitializePropertiesPage(serviceWrapper, ModelInitializer);
            yield return new TransponderAccessories(serviceWrapper, ModelInitializer);
            yield return new TransponderReaderMlfbs(serviceWrapper, ModelInitializer);
            yield return new ReaderCountVisibility(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new ReaderAccessories(serviceWrapper, ModelInitializer);
            yield return new AntennaMlfbs(serviceWrapper, ModelInitializer);
            yield return new AntennaCountVisibilityAndValue(serviceWrapper, ModelInitializer);
            yield return new AntennaAccessories(serviceWrapper, ModelInitializer);
            yield return new MinMaxReadDistance(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new HandheldReaderMlfbs(serviceWrapper, ModelInitializer);
            yield return new HandheldAntennaMlfbs(serviceWrapper, ModelInitializer);
            yield return new HandheldAntennaCables(serviceWrapper, ModelInitializer);
            yield return new HandheldReaderAccessories(serviceWrapper, ModelInitializer);
            yield return new HandheldReaderTransponderConflict(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new HandheldCountVisibility(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new ShowOnlyTransponders(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new IdentTransponderDevices(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new TransponderReaderConflicts(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new TransponderFilter(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new CommunicationPageVisibility(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            // The alias makes this the RFID ConnectionTypes, which answers the ConnectionTypesBase
            // hooks from the selected reader MLFB.
            yield return new ConnectionTypes(serviceWrapper, ModelInitializer);
            yield return new ReaderCommunicationType(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new UpdateReaderConnectionType(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new NonModuleConnections(serviceWrapper, ModelInitializer);
            yield return new CommunicationModuleMlfbs(serviceWrapper, ModelInitializer);
            yield return new CommunicationModuleRequiredAccessories(serviceWrapper, ModelInitializer);
            yield return new CommunicationModuleAccessories(serviceWrapper, ModelInitializer);
            yield return new ConnectionBlockCablesVisibility(serviceWrapper, ModelInitializer);
            yield return new CommunicationCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new PowerCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new HybridCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new NonModuleConnectionCablesVisibility(serviceWrapper, ModelInitializer);
            yield return new NonModuleConnectionCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new CommunicationPageInfoTexts(serviceWrapper, ModelInitializer);
            yield return new RfidCommunicationDevices(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new IoLinkPorts(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new ShowDirectSwitchConnection(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new ConnectionPageVisibility(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new ConnectionCableVisibility(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
            yield return new ConnectionCables(serviceWrapper, ModelInitializer, _solutionGraph, _currentDevice);
        }
    }
}
