using System;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Base.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.SiriusConfigurator.Core;
using Xunit;

namespace Cyravex.Talnedor.Product.SiriusConfigurator.Tests
{
    /// <summary>
    /// The SIRIUS configurator on the shipped data: offered for a contactor device (its device type
    /// in the IndustrialControls family), it takes the second contactor of the product definition as
    /// the device's main module and puts it on the device.
    /// </summary>
    public class SiriusDataTests
    {
        [Fact]
        public void AContactorDevice_IsOfferedTheConfigurator_AndTakesTheChosenContactor()
        {
            var products = Services.Get<IProductService>();
            var graph = Services.Get<ISolutionGraph>();
            var device = Services.NewDevice("Contactor");
            Assert.Equal("IndustrialControls", products.GetDeviceFamily("Contactor").Name);
            Assert.Contains("SiriusConfigurator", new ProductApplicationService(Services.Get<IApplicationDatabaseService>(), products).GetModules(device, graph));

            var wizard = Services.Get<IConfigurationWizardService>();
            var initializer = new SiriusModelInitializer(new SiriusModel(wizard, products, null));
            var factory = new SiriusConfiguratorFactory(wizard, products, initializer, device);
            var processor = new UserSelectionConfiguratorProcessor(factory.TriggeredActions, factory.ArticleActions);
            var persistence = new SiriusPersistenceManagerWithActions(Services.Get<ILogger>(), device, new FactoryUserSelectionService(products, graph, device));
            var model = factory.CreateRootGraph();
            persistence.Load(model, initializer);
            processor.ExecuteAll(model);
            var main = StructureHelper.GetMainModuleMlfbOption(model);
            main.Value = "3RT2016-1AP01";
            var articles = processor.ModelChanged(model, main).ToList();
            Assert.Equal(new[] { Tuple.Create("3RT2016-1AP01", 1) }, articles);
            persistence.Save(model, articles);

            Assert.Equal(new[] { "3RT2016-1AP01" }, graph.GetArticles(device).Select(article => article.Mlfb));
        }
    }
}
