/*
 * Resolves NetworkConfigurator2Module from the program container, initializes it, and checks what
 * it registers. It must add the logical network plugin and a screen for the logical network
 * configurator. That screen's components must be exactly the project's devices that have a network
 * interface.
 */
using System.Linq;
using Cyravex.Base.Prism.SelectionTool;
using Cyravex.Base.SelectionTool;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.Messaging;
using Cyravex.SelectionTool.Program.Navigation;
using Cyravex.Talnedor.Product.NetworkConfigurator2.Core;
using Cyravex.Talnedor.Product.NetworkConfigurator2.ViewModels;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.NetworkConfigurator2.Tests
{
    /// <summary>
    /// The module in the program's container (tests/Shared/ProgramContainer.cs) with 052's navigation manager.
    /// </summary>
    public class NetworkConfigurator2ModuleTests
    {
        [Fact]
        public void TheModuleAddsTheLogicalPlugin_AndRegistersItsScreen_WhichShowsTheProjectsNetworkDevices()
        {
            var container = ProgramContainer.Create(typeof(NetworkConfigurator2ModuleTests).Assembly);
            // The navigation manager is registered by hand as a container-wide singleton, built
            // from already resolved services and a null last argument. This way the module and the
            // assertion below share one instance.
            container.RegisterType<INavigationManager, NavigationManager>(new ContainerControlledLifetimeManager(), new InjectionConstructor(
                container.Resolve<IMessenger>(), container.Resolve<ILogger>(), container.Resolve<ISolutionGraph>(),
                container.Resolve<IProductApplicationService>(), container.Resolve<IChangeTrackingService>(), null));
            var graph = container.Resolve<ISolutionGraph>();
            graph.Add(SolutionFactory.CreateSolution("Solution"));
            var project = SolutionFactory.CreateProject("Line");
            graph.Add(graph.GetSolution(), project);
            var device = graph.CreateDevice(project, "PLC_1", "OtherDevice");
            var article = SolutionFactory.CreateArticle("MLFB-PLC");
            graph.AddArticle(device, article);
            graph.AddNetworkInterfaceAndPorts(article, SolutionFactory.CreateNetworkInterface("PN", NetworkTypes.Profinet, 1, false));
            graph.CreateDevice(project, "Supply", "OtherDevice");

            // Initialize runs only after the graph holds the solution, the project and both
            // devices.
            container.Resolve<NetworkConfigurator2Module>().Initialize();

            Assert.NotNull(container.Resolve<INetworkConfiguratorPlugin>(ModuleNames.LogicalNetworkConfigurator2));
            var screen = Assert.IsType<NetworkConfiguratorViewModel>(container.Resolve<INavigationManager>().GetViewModelForModule(ModuleNames.LogicalNetworkConfigurator2));
            // Only PLC_1 appears: Supply was created with no article and no interface.
            Assert.Equal(new[] { device }, screen.Components.Select(component => component.Component));
        }
    }
}
