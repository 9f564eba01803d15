/*
 * Checks, against the shipped product data resolved through Services, that a new IWLAN device is
 * offered the IWLAN configurator and that choosing a country, an access point and an antenna gives
 * the articles that the persistence manager then saves to that device.
 */
using System;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.ValueObjects;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Xunit;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Tests
{
    /// <summary>
    /// The IWLAN device type of the shipped data: offered the IWLAN configurator, whose access point
    /// and antenna choices put their articles on the device; its antenna chooser shows the antennas.
    /// </summary>
    public class IwlanDataTests
    {
        [Fact]
        public void AnIwlanDevice_IsOfferedTheConfigurator_AndTakesAnAccessPointWithAnAntenna()
        {
            var products = Services.Get<IProductService>();
            var graph = Services.Get<ISolutionGraph>();
            Assert.Equal("IndustrialCommunication", products.GetDeviceFamily("IWLAN").Name);
            // Created through the device factory service in a new project of the shared graph, so
            // other tests' devices do not affect it.
            var device = Services.Get<IDeviceFactoryService>().GetFactory("IWLAN", graph).CreateDevice(Services.NewProject(), "W2");
            // Lists the application modules the data offers for this device.
            Assert.Contains("IwlanConfigurator", new ProductApplicationService(Services.Get<IApplicationDatabaseService>(), products).GetModules(device, graph));

            var factory = new IwlanConfiguratorFactory(Services.Wrapper());
            var processor = new UserSelectionConfiguratorProcessor(factory.TriggeredActions, factory.ArticleActions);
            var persistence = new IwlanPersistenceManagerWithActions(Services.Get<ILogger>(), device, new FactoryUserSelectionService(products, graph, device));
            var model = factory.CreateRootGraph();
            // Loading a new device's selection through the model initializer has to succeed before
            // the rules run.
            Assert.True(persistence.Load(model, factory.ModelInitializer));
            // Fills the available values before any choice is made.
            processor.ExecuteAll(model);
            var country = IwlanStructureHelper.GetCountryOption(model);
            country.Value = "Germany";
            // Each choice is followed by ModelChanged, so the options that depend on it are
            // recomputed before the next lookup.
            processor.ModelChanged(model, country);
            var option = IwlanStructureHelper.GetDeviceOption(model, IwlanStructureHelper.GetDeviceComposition(model, IwlanStructureHelper.GetDevicePage(model)));
            option.Value = "6GK5788-1FC00-0AA0";
            processor.ModelChanged(model, option);
            // The first antenna element belonging to the chosen access point.
            var antenna = IwlanStructureHelper.GetAntennaOption(model, IwlanStructureHelper.GetAntennaElements(model, option).First());
            antenna.Value = "6GK5795-6MP00-0AA3";
            // The last ModelChanged returns the complete article list for the whole selection.
            var articles = processor.ModelChanged(model, antenna).ToList();
            persistence.Save(model, articles);

            // Save puts exactly these tuples on the device, in the same order.
            Assert.Equal(articles, graph.GetArticles(device).Select(article => Tuple.Create(article.Mlfb, article.ProposedOrderQuantity)));
            Assert.Contains(Tuple.Create("6GK5788-1FC00-0AA0", 1), articles);
            Assert.Contains(Tuple.Create("6GK5795-6MP00-0AA3", 1), articles);

            // The antenna chooser's catalogue.
            var antennas = products.GetCatalog("IWLAN", new CatalogItem("IWLAN", null, null, "Folder", null) { Position = "0" }).Single(item => item.Id == "IwlanAntennas");
            // The IWLAN root folder at position "0" contains the "IwlanAntennas" folder, whose
            // items are the two antennas in this order.
            Assert.Equal(new[] { "6GK5795-6MP00-0AA3", "6GK5793-8DJ00-0AA0" }, products.GetCatalog("IWLAN", antennas).Select(item => item.Mlfb));
        }
    }
}
