/*
 * Bundles the solution graph, locale, both state-machine clients and the product service into one
 * object, so the module can hand them to a factory together; the constructor only stores what it
 * is given.
 */
using Cyravex.Base.Locale;
using Cyravex.Base.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects
{
    public class SimaticNetSoftwareConfiguratorMetaInfos
    {
        public SimaticNetSoftwareConfiguratorMetaInfos(ISolutionGraph solutionGraph, ILocaleAppComponent localeAppComponent,
            IStateMachineClientApplication stateMachineClientApplication, IStateMachineClientBusiness businessStateMachineClient, IProductService productService)
        {
            SolutionGraph = solutionGraph;
            LocaleAppComponent = localeAppComponent;
            StateMachineClientApplication = stateMachineClientApplication;
            BusinessStateMachineClient = businessStateMachineClient;
            ProductService = productService;
        }

        public IStateMachineClientBusiness BusinessStateMachineClient { get; }
        /// <summary>
        /// This is the only property with a public setter, so it can be replaced after construction
        /// while the other four keep their constructed values.
        /// </summary>
        public IProductService ProductService { get; set; }
        public ILocaleAppComponent LocaleAppComponent { get; }
        public ISolutionGraph SolutionGraph { get; }
        public IStateMachineClientApplication StateMachineClientApplication { get; }
    }
}
