using System;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.DeviceCreation;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Product.IWlanConfigurator.Helper;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model;
using Cyravex.Talnedor.Product.IWlanConfigurator.Model.IwlanConfigurator;
using Xunit;

namespace Cyravex.Talnedor.Product.IWlanConfigurator.Tests
{
    /// <summary>
    /// An IWLAN device created through the device factory service and configured as the factory's
    /// AddArticle configures it: the model of the configurator factory, the saved choice of the device
    /// loaded, all triggered actions run, the country and the device chosen from the order number,
    /// and the result saved into the device through the factory's user selection service.
    /// Waiting for 054's AppSettings: the mall service that the configurator core (AddArticle, the
    /// main view model) needs, and the program texts of the system configurator's result.
    /// </summary>
    public class IwlanConfiguratorTests
    {
        private const string AccessPoint = "6GK5774-1FX00-0AA0";
        private const string Resistor = "6GK5795-1TR10-0AA6";
        private readonly IwlanConfiguratorFactory _factory = new IwlanConfiguratorFactory(Services.Wrapper());
        private readonly UserSelectionConfiguratorProcessor _processor;

        public IwlanConfiguratorTests()
        {
            _processor = new UserSelectionConfiguratorProcessor(_factory.TriggeredActions, _factory.ArticleActions);
        }

        private static ISolutionGraph Graph => Services.Get<ISolutionGraph>();

        private static IwlanPersistenceManagerWithActions Persistence(Device device) =>
            new IwlanPersistenceManagerWithActions(Services.Get<ILogger>(), device, new FactoryUserSelectionService(Services.Get<IProductService>(), Graph, device));

        private IGraph Load(Device device)
        {
            var model = _factory.CreateRootGraph();
            Assert.True(Persistence(device).Load(model, _factory.ModelInitializer));
            _processor.ExecuteAll(model);
            return model;
        }

        private Device NewDevice()
        {
            var factory = Services.Get<IDeviceFactoryService>().GetFactory("IWLAN", Graph);
            Assert.True(factory.CanAddArticle(AccessPoint));
            return factory.CreateDevice(Services.NewProject(), "W");
        }

        [Fact]
        public void AnAccessPointChosenByItsOrderNumber_GoesIntoTheDevice_AndTheSavedChoiceGivesItAgain()
        {
            var device = NewDevice();
            var model = Load(device);
            var country = IwlanStructureHelper.GetCountryOption(model);
            Assert.Equal(new[] { "Germany", "France" }, country.AvailableValues);
            country.Value = "Germany";
            _processor.ModelChanged(model, country);
            var option = IwlanStructureHelper.GetDeviceOption(model, IwlanStructureHelper.GetDeviceComposition(model, IwlanStructureHelper.GetDevicePage(model)));
            option.Value = AccessPoint;
            var articles = _processor.ModelChanged(model, option).ToList();
            // Its two antenna connections stay free, so each gets a terminating resistor.
            Assert.Equal(new[] { Tuple.Create(AccessPoint, 1), Tuple.Create(Resistor, 2) }, articles);
            Persistence(device).Save(model, articles);

            Assert.True(device.IsOrder);
            Assert.Equal(articles, Graph.GetArticles(device).Select(article => Tuple.Create(article.Mlfb, article.ProposedOrderQuantity)));
            var loaded = Load(device);
            Assert.Equal(articles, _processor.GetArticles(loaded));
        }

        [Fact]
        public void ACountryWhoseLicencesLeaveOutTheAccessPoint_ClearsIt()
        {
            var model = Load(NewDevice());
            var country = IwlanStructureHelper.GetCountryOption(model);
            country.Value = "Germany";
            _processor.ModelChanged(model, country);
            var option = IwlanStructureHelper.GetDeviceOption(model, IwlanStructureHelper.GetDeviceComposition(model, IwlanStructureHelper.GetDevicePage(model)));
            option.Value = AccessPoint;
            _processor.ModelChanged(model, option);

            // France licences only another group of devices.
            country.Value = "France";
            _processor.ModelChanged(model, country);
            Assert.Equal("FR", IwlanStructureHelper.GetCountryIsoOption(model).Value);
            Assert.False(option.HasValue);
            Assert.Empty(_processor.GetArticles(model));
        }
    }
}
