/*
 * Bundles the services that configurator factories, actions and view models need into one object,
 * so each takes a single argument. The module creates one instance and shares it. Every service
 * property is set only in the constructor, except TextAppComponent, which also has a public
 * setter.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects
{
    public class ProductsConfiguratorMetaInfos
    {
        #region Constructors and Destructors

        #region Public Methods and Operators

        public ProductsConfiguratorMetaInfos(ISolutionGraph solutionGraph, IProductService productService,
            ILocaleAppComponent localeAppComponent, ITextAppComponent textAppComponent, IStateMachineClientApplication stateMachineClient,
            IStateMachineClientBusiness stateMachineClientBusiness, 
            IChangeTrackingService changeTrackingService, ILogger logger)
        {
            SolutionGraph = solutionGraph;
            ProductService = productService;
            LocaleAppComponent = localeAppComponent;
            TextAppComponent = textAppComponent;
            StateMachineClient = stateMachineClient;
            StateMachineClientBusiness = stateMachineClientBusiness;
            ChangeTrackingService = changeTrackingService;
            Logger = logger;
        }

        #endregion

        #endregion


        #region Properties

        public IChangeTrackingService ChangeTrackingService { get; private set; }
        public ILocaleAppComponent LocaleAppComponent { get; private set; }
        public ILogger Logger { get; private set; }
        public IProductService ProductService { get; private set; }
        /// <summary>
        /// Not set by the constructor, so it starts null. The main view model overwrites it on
        /// every refresh, with null when no device is selected.
        /// </summary>
        public Device SelectedDevice { get; set; }
        public ISolutionGraph SolutionGraph { get; private set; }
        public IStateMachineClientApplication StateMachineClient { get; private set; }

        public IStateMachineClientBusiness StateMachineClientBusiness { get; private set; }
        public ITextAppComponent TextAppComponent { get; set; }

        #endregion
    }
}
