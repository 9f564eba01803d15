using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.TelecontrolConfigurator.Core;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;
using TelecontrolHelper = Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers.TelecontrolHelper;
using Structure = Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers.TelecontrolConfiguratorStructureHelper;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Tests
{
    /// <summary>
    /// The telecontrol configurator on the shipped data, in the program's container: offered for a
    /// telecontrol device (IndustrialCommunication family), an S7-300 with SINAUT ST7 over WLAN offers
    /// the TIM modules, each an article of the S7-300 the result is built from, and takes the chosen one;
    /// the result calculation builds the telecontrol station with its software and the S7-300 with the
    /// chosen TIM through 003's device factories. The S7-1200 and S7-400 of the controller choice are
    /// controllers with their articles; the antenna chooser reads the NetworkSecurity catalogue.
    /// </summary>
    public class TelecontrolDataTests
    {
        private static void Choose(UserSelectionConfiguratorProcessor processor, IGraph model, UserSelectionConfiguratorOptionalString option, string value)
        {
            option.Value = value;
            processor.ModelChanged(model, option);
        }

        [Fact]
        public void ATelecontrolDevice_IsOfferedTheConfigurator_AndItsChosenTimGoesOnTheResultsS7300()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            FactoryPlugins.RegisterWithoutWpfServices(container);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            var project = graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Station");
            var device = graph.CreateDevice(project, "Telecontrol_1", "Telecontrol");
            Assert.Equal("IndustrialCommunication", products.GetDeviceFamily("Telecontrol").Name);
            Assert.Contains("TelecontrolConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));

            var wrapper = new ServiceWrapper(container.Resolve<ILocaleAppComponent>(), graph, products, container.Resolve<ILogger>(), container.Resolve<ITextAppComponent>(), null,
                container.Resolve<IDeviceFactoryService>());
            var factory = new TelecontrolConfiguratorFactory(wrapper);
            var processor = new UserSelectionConfiguratorProcessor(factory.TriggeredActions, factory.ArticleActions);
            var model = factory.CreateRootGraph();
            processor.ExecuteAll(model);
            Assert.All(new[] { "S7_1200", "S7_400" }, type =>
            {
                Assert.Contains(type, Structure.GetControllerOption(model).AvailableValues);
                Assert.Equal("Controller", products.GetDeviceFamily(type).Name);
                Assert.Equal(3, products.GetArticlesForDeviceType(type).Count());
            });
            Choose(processor, model, Structure.GetControllerOption(model), "S7_300");
            Choose(processor, model, Structure.GetProtocolOption(model), "TelecontrolConfigurator.Protocol.St7");
            Choose(processor, model, Structure.GetNetworkTypeOption(model, "NetworkType"), "TelecontrolConfigurator.NetworkType.Wlan");
            var tim = Structure.GetTimOption(model);
            var controllerArticles = products.GetArticlesForDeviceType("S7_300").ToList();
            Assert.Equal(3, tim.AvailableValues.Count);
            Assert.All(tim.AvailableValues, mlfb => Assert.Contains(mlfb, controllerArticles));
            Choose(processor, model, tim, "6NH7800-4BA00");

            // The result page's calculation; its command that adds the result to the project is a
            // business command, whose transaction runs in 017's SolutionGraphAppComponent (WPF dialogs).
            var result = new ResultCalculator(wrapper, model).CreateAllDevices();
            Assert.True(result.Successful);
            var devices = result.ResultGraph.GetDevices().ToList();
            Assert.Equal(new[] { "6NH7997-0CA55-0AA0" }, result.ResultGraph.GetArticles(devices.Single(d => d.DeviceTypeId == "TelecontrolDevice")).Select(article => article.Mlfb));
            Assert.Contains("6NH7800-4BA00", result.ResultGraph.GetArticles(devices.Single(d => d.DeviceTypeId == "S7_300")).Select(article => article.Mlfb));

            // The antenna chooser's catalogue.
            var antennas = TelecontrolHelper.CreateCatalogMetaInfos("Antennas", wrapper, items => items).RootItem;
            Assert.Equal(new[] { "6GK5896-4MA00-0AA3", "6GK5896-4ME00-0AA0" }, products.GetCatalog("NetworkSecurity", antennas).Select(item => item.Mlfb));
        }
    }
}
