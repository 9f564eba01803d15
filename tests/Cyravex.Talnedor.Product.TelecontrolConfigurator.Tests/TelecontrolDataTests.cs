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
using Cyravex.Text;
using Microsoft.Practices.Unity;
using Xunit;
using Structure = Cyravex.Talnedor.Product.TelecontrolConfigurator.Helpers.TelecontrolConfiguratorStructureHelper;

namespace Cyravex.Talnedor.Product.TelecontrolConfigurator.Tests
{
    /// <summary>
    /// The telecontrol configurator on the shipped data, in the program's container: offered for a
    /// telecontrol device (IndustrialCommunication family), an S7-300 with SINAUT ST7 over WLAN offers
    /// the TIM modules, each an article of the S7-300 the result is built from, and takes the chosen one.
    /// (The result calculation that creates the controller with its TIM builds its devices through
    /// 003's DeviceFactoryService, which loads WPF.)
    /// </summary>
    public class TelecontrolDataTests
    {
        private static void Choose(UserSelectionConfiguratorProcessor processor, IGraph model, UserSelectionConfiguratorOptionalString option, string value)
        {
            option.Value = value;
            processor.ModelChanged(model, option);
        }

        [Fact]
        public void ATelecontrolDevice_IsOfferedTheConfigurator_AndItsTimsAreS7300Articles()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            var device = graph.CreateDevice(graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Station"), "Telecontrol_1", "Telecontrol");
            Assert.Equal("IndustrialCommunication", products.GetDeviceFamily("Telecontrol").Name);
            Assert.Contains("TelecontrolConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));

            var factory = new TelecontrolConfiguratorFactory(new ServiceWrapper(container.Resolve<ILocaleAppComponent>(), graph, products, container.Resolve<ILogger>(), container.Resolve<ITextAppComponent>(), null, null));
            var processor = new UserSelectionConfiguratorProcessor(factory.TriggeredActions, factory.ArticleActions);
            var model = factory.CreateRootGraph();
            processor.ExecuteAll(model);
            Choose(processor, model, Structure.GetControllerOption(model), "S7_300");
            Choose(processor, model, Structure.GetProtocolOption(model), "TelecontrolConfigurator.Protocol.St7");
            Choose(processor, model, Structure.GetNetworkTypeOption(model, "NetworkType"), "TelecontrolConfigurator.NetworkType.Wlan");
            var tim = Structure.GetTimOption(model);
            var controllerArticles = products.GetArticlesForDeviceType("S7_300").ToList();
            Assert.Equal(3, tim.AvailableValues.Count);
            Assert.All(tim.AvailableValues, mlfb => Assert.Contains(mlfb, controllerArticles));
            Choose(processor, model, tim, "6NH7800-4BA00");

            Assert.Equal("6NH7800-4BA00", Structure.GetTimOption(model).Value);
        }
    }
}
