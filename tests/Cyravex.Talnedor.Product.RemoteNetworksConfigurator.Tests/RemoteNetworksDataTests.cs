using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.ViewModels;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Tests
{
    /// <summary>
    /// The remote networks configurator on the shipped data, in the program's container: offered for a
    /// remote networks device, its core (as the module builds it, without the WPF popups) gives a
    /// network unit on a wired ADSL line the ADSL routers, on UMTS the UMTS router without LTE; the
    /// result page's calculation puts the chosen router on a router device of its result graph.
    /// </summary>
    public class RemoteNetworksDataTests
    {
        [Fact]
        public void ARemoteNetworksDevice_IsOfferedTheConfigurator_AndTheChosenRouterOfItsLineGoesOnARouterDevice()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            FactoryPlugins.RegisterWithoutWpfServices(container);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            var project = graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Remote");
            var device = graph.CreateDevice(project, "Remote_1", "RemoteNetworks");
            Assert.Contains("RemoteNetworksConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));

            var wrapper = new ServiceWrapper(container.Resolve<ILocaleAppComponent>(), graph, products, container.Resolve<ILogger>(), container.Resolve<ITextAppComponent>(), null,
                container.Resolve<IDeviceFactoryService>());
            var factory = new RemoteNetworksFactory(wrapper);
            var selections = new LocalGraphUserSelectionService(graph, products, device);
            var core = new UserSelectionConfiguratorCore(UserSelectionPersistenceManager.CreateManagerWithPersistence(container.Resolve<ILogger>(), device, selections),
                container.Resolve<IChangeTrackingService>(), factory, factory, container.Resolve<ITextAppComponent>(), container.Resolve<ICommercialService>(), null,
                container.Resolve<ILocaleAppComponent>(), null, selections);
            var model = core.Model;
            var unit = core.AddNewListElement(StructureHelper.GetNetworkUnitsList(model));
            StructureHelper.GetConnectionOption(model, unit).Value = "RemoteNetworksConfigurator.ConnectionType.Wired";
            var transmission = StructureHelper.GetDataTransmissionOption(model, unit);
            transmission.Value = "RemoteNetworksConfigurator.DataTransmission.Umts";
            var router = StructureHelper.GetDeviceOption(model, unit);
            Assert.Equal(new[] { "6GK5874-3AA00-2AA2" }, router.AvailableValues);
            transmission.Value = "RemoteNetworksConfigurator.DataTransmission.Adsl";
            Assert.Equal(new[] { "6GK5812-1AA00-2AA2", "6GK5816-1AA00-2AA2" }, router.AvailableValues);
            router.Value = "6GK5816-1AA00-2AA2";

            // The result page's calculation; adding its devices to the project runs 003's business commands
            // through 017's SolutionGraphAppComponent, which takes 007's waiting popup and dialog services (WPF).
            var result = new ResultPageViewModel(core, wrapper).StartAndGetCalculationResult();
            Assert.True(result.Successful);
            var routerDevice = result.ResultGraph.GetDevices().Single();
            Assert.Equal("RemoteNetworksDevice", routerDevice.DeviceTypeId);
            Assert.Equal(new[] { "6GK5816-1AA00-2AA2" }, result.ResultGraph.GetArticles(routerDevice).Select(article => article.Mlfb));
        }
    }
}
