/*
 * Holds the solution graph, product service and logger together; NetworkConfigurator2Module builds
 * one in its constructor and hands it to LogicalNetworkPlugin through the container's
 * InjectionConstructor, so the plugin gets that one instance.
 */
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Core
{
    /// <summary>
    /// The services the plugins and their view models work with.
    /// </summary>
    public class Services
    {
        public Services(ISolutionGraph graph, IProductService productService, ILogger logger)
        {
            Graph = graph;
            ProductService = productService;
            Logger = logger;
        }

        public ISolutionGraph Graph { get; }

        public IProductService ProductService { get; }

        public ILogger Logger { get; }
    }
}
