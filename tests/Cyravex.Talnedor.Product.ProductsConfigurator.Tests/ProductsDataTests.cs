/*
 * Runs the products configurator factories against the product data in the program container. For
 * each test a device of the given type is created, the factory's model is built and all its
 * triggered actions run. The offered software values are checked, one is chosen, and the resulting
 * articles are saved onto the device through the persistence manager. The test then reads the
 * device's order numbers back from the graph.
 */
using System;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Text;
using Cyravex.Base.Windows.SelectionTool;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.SelectionTool.MainUIModule;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.ProductsConfigurator.Core;
using Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator;
using Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator;
using Cyravex.Talnedor.Product.ProductsConfigurator.ValueObjects;
using Cyravex.Tests.Shared;
using Microsoft.Practices.Unity;
using Xunit;
using Kit = Cyravex.Talnedor.Product.ProductsConfigurator.OpenDevelopmentKitConfigurator.Helper.OpenDevelopmentKitConfiguratorStructureHelper;
using Structure = Cyravex.Talnedor.Product.ProductsConfigurator.SoftwareControllerConfigurator.Helper.SoftwareControllerConfiguratorStructureHelper;

namespace Cyravex.Talnedor.Product.ProductsConfigurator.Tests
{
    /// <summary>
    /// The products configurator on the shipped data, in the program's container: a software controller
    /// device and an open development kit device are offered it; each offers its two articles, and the
    /// chosen one is saved onto the device (through the user selection service the device factories use).
    /// </summary>
    public class ProductsDataTests
    {
        /// <summary>
        /// The container is built from the assembly of AppSettings; xUnit creates a new instance
        /// per test, so each test gets its own container.
        /// </summary>
        private readonly UnityContainer _container = ProgramContainer.Create(typeof(AppSettings).Assembly);

        private Device Device(string deviceType)
        {
            var graph = _container.Resolve<ISolutionGraph>();
            // Reuses the graph's solution if there is one and creates a new Station project to
            // hold the device.
            var device = graph.CreateDevice(graph.CreateProject(graph.GetSolution() ?? graph.CreateSolution("Solution"), "Station"), deviceType + "_1", deviceType);
            // Checks the precondition that the product application service offers the
            // ProductsConfigurator module for this device type.
            Assert.Contains("ProductsConfigurator", _container.Resolve<IProductApplicationService>().GetModules(device, graph));
            return device;
        }

        private string[] Configure(ProductsConfiguratorFactory factory, Device device, Func<Cyravex.Graph.IGraph, UserSelectionConfiguratorOptionalString> software, string mlfb, string[] offered)
        {
            var graph = _container.Resolve<ISolutionGraph>();
            // ExecuteAll runs on the fresh model before the offered values are read.
            var processor = new UserSelectionConfiguratorProcessor(factory.TriggeredActions, factory.ArticleActions);
            var model = factory.CreateRootGraph();
            processor.ExecuteAll(model);
            // software is a getter for the option node and is called again each time; the values
            // are sorted, so offered must be passed in sorted order.
            Assert.Equal(offered, software(model).AvailableValues.OrderBy(value => value));
            software(model).Value = mlfb;
            // ModelChanged with the changed option returns the articles; they are turned into a
            // list before saving.
            var articles = processor.ModelChanged(model, software(model)).ToList();
            // The persistence manager saves the model and the articles onto the device, with
            // FactoryUserSelectionService doing the graph writes.
            UserSelectionPersistenceManager.CreateManagerWithPersistence(_container.Resolve<ILogger>(), device, new FactoryUserSelectionService(_container.Resolve<IProductService>(), graph, device)).Save(model, articles);
            return graph.GetArticles<Article>(device).Select(article => article.Mlfb).ToArray();
        }

        private ProductsConfiguratorMetaInfos MetaInfos()
        {
            // Three of the meta-info arguments are null; the graph, product service, locale and
            // text components and the logger are resolved.
            return new ProductsConfiguratorMetaInfos(_container.Resolve<ISolutionGraph>(), _container.Resolve<IProductService>(), _container.Resolve<ILocaleAppComponent>(), _container.Resolve<ITextAppComponent>(), null, null, null, _container.Resolve<ILogger>());
        }

        [Fact]
        public void ASoftwareControllerDevice_OffersTheSoftwareControllers_AndTakesTheChosenOne()
        {
            var device = Device("S7_1500_Software_Controller");
            // Of the two controllers offered, the second is chosen, and it is the only article on
            // the device afterwards.
            Assert.Equal(new[] { "6ES7672-7FC01-0YA0" }, Configure(new SoftwareControllerConfiguratorFactory(MetaInfos()), device, Structure.GetSoftwareOption, "6ES7672-7FC01-0YA0", new[] { "6ES7672-7AC01-0YA0", "6ES7672-7FC01-0YA0" }));
        }

        [Fact]
        public void AnOpenDevelopmentKitDevice_OffersTheKits_AndTakesTheChosenOne()
        {
            var device = Device("OpenDevelopmentKit");
            Assert.Equal(new[] { "6ES7806-2CC03-0YA1" }, Configure(new OpenDevelopmentKitConfiguratorFactory(MetaInfos()), device, Kit.GetSoftwareOption, "6ES7806-2CC03-0YA1", new[] { "6ES7806-2CC03-0YA0", "6ES7806-2CC03-0YA1" }));
        }
    }
}
