using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Logging;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Xunit;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Tests
{
    /// <summary>
    /// The remote networks configurator on the shipped data: offered for a remote networks device, a
    /// network unit on a wired ADSL line offers the ADSL routers, on UMTS the UMTS router without LTE.
    /// </summary>
    public class RemoteNetworksDataTests
    {
        [Fact]
        public void ARemoteNetworksDevice_IsOfferedTheConfigurator_AndAUnitOffersTheRoutersOfItsLine()
        {
            var products = Services.Get<IProductService>();
            var device = Services.NewDevice("RemoteNetworks");
            Assert.Contains("RemoteNetworksConfigurator", new ProductApplicationService(Services.Get<IApplicationDatabaseService>(), products).GetModules(device, Services.Get<ISolutionGraph>()));

            var factory = new RemoteNetworksFactory(Services.Wrapper());
            var processor = new UserSelectionConfiguratorProcessor(factory.TriggeredActions, factory.ArticleActions);
            var model = factory.CreateRootGraph();
            processor.ExecuteAll(model);
            // A network unit's rows as SetUnitDevices fills them (its name is a program text, which
            // this test's services can't give: no editions service).
            var unit = UserSelectionConfiguratorListHelper.AddNewListElement(model, StructureHelper.GetNetworkUnitsList(model), factory);
            var connection = StructureHelper.GetConnectionOption(model, unit);
            connection.Value = "RemoteNetworksConfigurator.ConnectionType.Wired";
            var transmission = StructureHelper.GetDataTransmissionOption(model, unit);
            transmission.Value = "RemoteNetworksConfigurator.DataTransmission.Adsl";
            Assert.Equal(new[] { "6GK5812-1AA00-2AA2", "6GK5816-1AA00-2AA2" }, RemoteNetworksHelper.GetUnitDeviceValues(connection, transmission, products));
            transmission.Value = "RemoteNetworksConfigurator.DataTransmission.Umts";
            Assert.Equal(new[] { "6GK5874-3AA00-2AA2" }, RemoteNetworksHelper.GetUnitDeviceValues(connection, transmission, products));
        }
    }
}
