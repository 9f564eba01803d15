using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory;
using Xunit;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Tests
{
    /// <summary>
    /// The RFID system device type of the shipped data: offered the Ident configurator, whose
    /// readers for a short read distance come in the order of its catalogue, and whose chosen
    /// reader and transponder go into the device.
    /// </summary>
    public class RfidDataTests
    {
        [Fact]
        public void AnRfidSystem_IsOfferedTheConfigurator_AndTakesTheSecondReader()
        {
            var products = Services.Get<IProductService>();
            var graph = Services.Get<ISolutionGraph>();
            var device = Services.NewDevice("RfidSystems");
            Assert.Equal("IdentificationSystems", products.GetDeviceFamily("RfidSystems").Name);
            Assert.Contains("IdentConfigurator", new ProductApplicationService(Services.Get<IApplicationDatabaseService>(), products).GetModules(device, graph));

            var factory = IdentFactoryHelper.CreateFactory(device, new ServiceWrapper(products, null, Services.Get<ILogger>(), null, null, graph, device, null, null, null, null, null, null));
            var processor = new UserSelectionConfiguratorProcessor(factory.TriggeredActions, factory.ArticleActions);
            var persistence = new IdentPersistenceManagerWithActions(Services.Get<ILogger>(), device, new LocalGraphUserSelectionService(graph, products, device));
            var model = factory.CreateRootGraph();
            Assert.True(persistence.Load(model, new CommonModelInitializer(products)));
            processor.ExecuteAll(model);
            var distance = RfidStructureHelper.GetReadDistanceOption(model);
            distance.Value = 20;
            processor.ModelChanged(model, distance);
            var reader = RfidStructureHelper.GetReaderMlfbOption(model);
            Assert.Equal(new[] { "6GT2801-1CA10", "6GT2801-2CA10" }, reader.AvailableValues);
            reader.Value = "6GT2801-2CA10";
            processor.ModelChanged(model, reader);
            var transponder = RfidStructureHelper.GetTransponderMlfbOption(model);
            transponder.Value = "6GT2600-0AD10";
            var articles = processor.ModelChanged(model, transponder).ToList();
            persistence.Save(model, articles);

            Assert.Equal(new[] { Tuple.Create("6GT2600-0AD10", 1), Tuple.Create("6GT2801-2CA10", 1) }, articles);
            Assert.Equal(new[] { "6GT2600-0AD10", "6GT2801-2CA10" }, graph.GetArticles(device).Select(article => article.Mlfb));
        }
    }
}
