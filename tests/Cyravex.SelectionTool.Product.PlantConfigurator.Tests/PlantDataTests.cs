using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Services;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Messages;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Logging;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation;
using Cyravex.SelectionTool.Product.PlantConfigurator.ConcreteImplementation.DeviceBuilder;
using Cyravex.SelectionTool.Product.PlantConfigurator.ViewModels;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;
namespace Cyravex.SelectionTool.Product.PlantConfigurator.Tests
{
    /// <summary>
    /// The plant configurator on the shipped data, in the program's container: offered for a plant
    /// configuration, its core (built as the module's main view model builds it for the selected device,
    /// without the WPF popups) takes an S7-1500 with its CPU; the result page's calculation builds the
    /// S7-1500 with the chosen CPU.
    /// </summary>
    public class PlantDataTests
    {
        [Fact]
        public void APlantConfiguration_IsOfferedTheConfigurator_AndTheChosenCpuGoesOnTheResultsS71500()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            FactoryPlugins.RegisterWithoutWpfServices(container);
            var graph = container.Resolve<ISolutionGraph>();
            var project = graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Plant");
            var device = graph.CreateDevice(project, "Plant_1", "PlantConfiguration");
            Assert.Contains("PlantConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));

            var business = container.Resolve<IStateMachineClientBusiness>();
            business.Process();
            business.Process(new DevicesSelectedMessage(this, device));
            var wrapper = new ServiceWrapper(container.Resolve<IProductService>(), container.Resolve<ITextAppComponent>(), container.Resolve<ILocaleAppComponent>(), graph,
                container.Resolve<IAccessoryTypeService>(), container.Resolve<ILogger>(), container.Resolve<IConfigurationWizardService>(), container.Resolve<IMlfbSearchService>(),
                container.Resolve<IIpcService>(), null, container.Resolve<IGroupService>(), container.Resolve<IProductApplicationService>(),
                business, container.Resolve<IUserSelectionService>(), container.Resolve<IChangeTrackingService>(), container.Resolve<ICommercialService>(), null, null,
                container.Resolve<IDeviceFactoryService>());
            // The program's user selection service saves each choice through a business command (WPF dialogs);
            // the device's selections and articles are kept in the graph by the engine's local service.
            var selections = new LocalGraphUserSelectionService(graph, wrapper.ProductService, device);
            var core = new PlantConfiguratorMainViewModel(wrapper, wrapper.ChangeTrackingService, wrapper.CommercialService, null, null, business, selections).CreateCoreFromExternal();
            var model = core.Model;
            UserSelectionStructureHelper.GetStringOnPage(model, "System", "Control").Value = "PlantConfigurator.System.S71500";
            UserSelectionStructureHelper.GetStringOnPage(model, "System", "Periphery").Value = "PlantConfigurator.System.NoPeriphery";
            UserSelectionStructureHelper.GetStringOnPage(model, "System", "PeripheryOutside").Value = "PlantConfigurator.System.NoPeripheryOutside";
            UserSelectionStructureHelper.GetBoolOnPage(model, "PowerSupply", "AutoCreate").Value = false;
            var cpu = UserSelectionStructureHelper.GetStringOnPage(model, "CpuIm", "Cpu");
            Assert.Contains("6ES7511-1AK02-0AB0", cpu.AvailableValues);
            cpu.Value = "6ES7511-1AK02-0AB0";

            // The result page's calculation; adding its devices to the project runs 003's business command
            // through 017's SolutionGraphAppComponent, which takes 007's dialog service (WPF).
            var result = new ResultCalculator(wrapper, model, new AsiConfiguratorHost(new CompositionToProjectMapping())).Start();
            Assert.True(result.Successful, string.Join(", ", result.ErrorMessages));
            var controller = result.ResultGraph.GetDevices().Single(d => d.DeviceTypeId == "S7_1500");
            Assert.Contains("6ES7511-1AK02-0AB0", result.ResultGraph.GetArticles(controller).Select(article => article.Mlfb));
        }
    }
}
