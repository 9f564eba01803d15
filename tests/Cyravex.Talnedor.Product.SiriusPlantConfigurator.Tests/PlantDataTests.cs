using System.Collections.Generic;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Base.Windows.Prism.Dialogs.InfoWaiting;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Collections.Generic;
using Cyravex.Logging;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.SelectionTool.ProductSystem.XML;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Product.SiriusPlantConfigurator.Tests
{
    /// <summary>
    /// The SIRIUS plant configurator on the shipped data, in the program's container: offered for a
    /// load feeder device (IndustrialControls family), its motor starter protector chooser reads the
    /// group MainArticleSelection of that device type's product definition, offers its two main modules
    /// and takes the chosen one, which goes onto a motor starter protector device as SiriusPlantCreator
    /// creates it through 003's DeviceFactoryService. (Its pages' view models and the chooser view models'
    /// dialogs are WPF, so the test takes the chooser's model; the device factory plugins get no WPF
    /// services, tests/Shared/FactoryPlugins.cs.)
    /// </summary>
    public class PlantDataTests
    {
        [Fact]
        public void ALoadFeederDevice_IsOfferedThePlant_AndItsProtectorChooserTakesTheChosenModule()
        {
            var container = ProgramContainer.Create(typeof(AppSettings).Assembly);
            // The SIRIUS model takes the waiting popup from the locator: it gets no dialog service (WPF).
            container.RegisterType<IInfoWaitingPopUpService, InfoWaitingPopUpService>(new ContainerControlledLifetimeManager(), new InjectionConstructor(null, container.Resolve<ILogger>()));
            FactoryPlugins.RegisterWithoutWpfServices(container);
            var products = container.Resolve<IProductService>();
            var graph = container.Resolve<ISolutionGraph>();
            var solution = graph.GetSolution() ?? graph.CreateSolution("Solution");
            var project = graph.CreateProject(solution, "Plant");
            var device = graph.CreateDevice(project, "Feeder_1", "LoadFeeder");
            Assert.Equal("IndustrialControls", products.GetDeviceFamily("LoadFeeder").Name);
            Assert.Contains("SiriusPlantConfigurator", container.Resolve<IProductApplicationService>().GetModules(device, graph));

            var chooser = new ChooseModuleModel(new Device("MotorStarterProtector", "MotorStarterProtector"), new List<KeyValuePair<string, IScalarTypeDictionary<string, object>>>(), "MainArticleSelection", (definition, value) => false, null, null);
            var values = chooser.Articles.Edges.Select(edge => edge.Target).OfType<Business.ProductDefinition.Model.Structure.ArticleOptionValue>().ToList();
            Assert.Equal(new[] { "3RV2011-1AA10", "3RV2011-1BA10" }, values.Select(value => value.Name));
            chooser.Core.SetOptionValueSelection(chooser.Articles, values[1]);

            Assert.Equal("3RV2011-1BA10", chooser.GetSelectedArticle().Mlfb);

            var factory = container.Resolve<IDeviceFactoryService>().GetFactory("MotorStarterProtector", graph);
            var protector = factory.CreateDevice(project, "MotorStarterProtector_1");
            factory.AddArticle(chooser.GetSelectedArticle().Mlfb);
            Assert.Equal(new[] { "3RV2011-1BA10" }, graph.GetArticles(protector).Select(article => article.Mlfb));
        }
    }
}
