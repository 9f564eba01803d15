using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Core;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Plugins.Logical;
using Cyravex.Talnedor.Product.NetworkConfigurator2.ViewModels;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2
{
    /// <summary>
    /// Prism module of the logical network configurator 2 (<see cref="ModuleNames.LogicalNetworkConfigurator2" />): adds
    /// the logical network plugin to the application under the module's name and registers the view model that shows
    /// the plugin's components with the navigation.
    /// </summary>
    public class NetworkConfigurator2Module : IModule
    {
        private readonly IUnityContainer _container;
        private readonly INavigationManager _navigationManager;
        private readonly Services _services;

        public NetworkConfigurator2Module(IUnityContainer container, INavigationManager navigationManager, ISolutionGraph solutionGraph,
            IProductService productService, ILogger logger)
        {
            _container = container;
            _navigationManager = navigationManager;
            _services = new Services(solutionGraph, productService, logger);
        }

        public void Initialize()
        {
            _container.RegisterType<INetworkConfiguratorPlugin, LogicalNetworkPlugin>(ModuleNames.LogicalNetworkConfigurator2,
                new ContainerControlledLifetimeManager(), new InjectionConstructor(_services));
            var plugin = _container.Resolve<INetworkConfiguratorPlugin>(ModuleNames.LogicalNetworkConfigurator2);
            _navigationManager.RegisterModule(ModuleNames.LogicalNetworkConfigurator2, new NetworkConfiguratorViewModel(plugin));
        }
    }
}
