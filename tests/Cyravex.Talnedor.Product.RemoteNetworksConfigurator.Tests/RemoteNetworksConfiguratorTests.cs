/*
 * Tests the remote networks configurator through a factory built on the shared service wrapper and
 * a fresh RemoteNetworks device, with a processor over the factory's triggered and article
 * actions. Load creates the root graph, restores the stored selections through a new persistence
 * manager and runs every triggered action. Choose sets an option and lets the processor react to
 * it. The tests follow how the system choice and the connection type show or hide the Networks and
 * Result pages and add or drop rows of the server list. They also check that a server choice is
 * saved and comes back on a reload.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Core;
using Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Helpers;
using Xunit;

namespace Cyravex.Talnedor.Product.RemoteNetworksConfigurator.Tests
{
    /// <summary>
    /// The configurator as the module's core runs it: the model of the factory, the saved choice of
    /// the selected device loaded, all triggered actions run, then those of each changed option.
    /// Waiting for 054's AppSettings (program texts, and the mall service the core needs): the core
    /// itself, a network unit (its default name is a program text) and the result calculation (its
    /// project name is one), which creates the routers and SINEMA servers; and the program's user
    /// selection service, which saves through the solution component (a WPF dialog service).
    /// </summary>
    public class RemoteNetworksConfiguratorTests
    {
        /// <summary>
        /// System value used to switch away from the system that Load gives by default.
        /// </summary>
        private const string Sinema = "RemoteNetworksConfigurator.RemoteNetworks.Sinema";
        /// <summary>
        /// Order number set as the remote-connect item once a server row exists.
        /// </summary>
        private const string SinemaServer = "6GK1720-1AH01-0BV0";
        /// <summary>
        /// Built at field initialization; xUnit makes a new instance per test, so each test gets
        /// its own factory and device.
        /// </summary>
        private readonly RemoteNetworksFactory _factory = new RemoteNetworksFactory(Services.Wrapper());
        private readonly Device _device = Services.NewDevice("RemoteNetworks");
        private readonly UserSelectionConfiguratorProcessor _processor;

        public RemoteNetworksConfiguratorTests()
        {
            _processor = new UserSelectionConfiguratorProcessor(_factory.TriggeredActions, _factory.ArticleActions);
        }

        /// <summary>
        /// A new manager per call, always over _device, so a later Load sees only what Save left
        /// behind.
        /// </summary>
        private IUserSelectionPersistenceManager Persistence() => UserSelectionPersistenceManager.CreateManagerWithPersistence(Services.Get<ILogger>(), _device,
            new LocalGraphUserSelectionService(Services.Get<ISolutionGraph>(), Services.Get<IProductService>(), _device));

        private IGraph Load()
        {
            var model = _factory.CreateRootGraph();
            // Load takes the factory as its initializer and must succeed before the triggered
            // actions run on the restored values.
            Assert.True(Persistence().Load(model, _factory));
            _processor.ExecuteAll(model);
            return model;
        }

        /// <summary>
        /// Discards whatever ModelChanged returns; the tests read articles through GetArticles when
        /// they need them.
        /// </summary>
        private void Choose(IGraph model, UserSelectionConfiguratorOptionalString option, string value)
        {
            option.Value = value;
            _processor.ModelChanged(model, option);
        }

        [Fact]
        public void ASinemaServerChosenForTheProduct_IsSaved_AndLoadedAgain()
        {
            var model = Load();
            Choose(model, StructureHelper.GetRemoteNetworksOption(model), Sinema);
            var type = StructureHelper.GetRemoteNetworksTypeOption(model);
            // Choosing this system shows the connection type and defaults it to the product value,
            // while the Networks page stays hidden until a server is set.
            Assert.True(type.Visible);
            Assert.Equal("RemoteNetworksConfigurator.ConnectionType.Product", type.Value);
            Assert.False(StructureHelper.GetPage(model, "Networks").Visible);

            var servers = StructureHelper.GeSinemaProductUnitsList(model);
            // ModelChanged is run on the list before and after the row is added, so the list's
            // actions see it first empty and then with the new element.
            _processor.ModelChanged(model, servers);
            var server = UserSelectionConfiguratorListHelper.AddNewListElement(model, servers, _factory);
            _processor.ModelChanged(model, servers);
            // Sets the server order number with null for the other arguments. Afterwards the row's
            // unit factor is 1 and the Networks page shows.
            RemoteNetworksHelper.SetSinemaRemoteConnectItem(null, model, null, SinemaServer);
            Assert.Equal(1, StructureHelper.GetSinemaUnitFactorOption(model, server).Value);
            Assert.True(StructureHelper.GetPage(model, "Networks").Visible);
            // For a unit factor of 1 and this server, the available VPN count is 2.
            Assert.Equal(2, RemoteNetworksHelper.GetAvailableVpn(1, SinemaServer, Services.Get<IProductService>()));
            Assert.Equal(new[] { SinemaServer }, RemoteNetworksHelper.GetSinemaProductsValues(Services.Get<IProductService>()));
            // The article list stays empty even with a server chosen, and that empty list is what
            // Save writes.
            Assert.Empty(_processor.GetArticles(model));
            Persistence().Save(model, _processor.GetArticles(model));

            var loaded = Load();
            Assert.Equal(Sinema, StructureHelper.GetRemoteNetworksOption(loaded).Value);
            // The reload gives exactly one server row, and it holds the saved order number.
            var row = UserSelectionConfiguratorListHelper.GetOrderedChildren(loaded, StructureHelper.GeSinemaProductUnitsList(loaded)).Single();
            Assert.Equal(SinemaServer, StructureHelper.GetSinemaUnitProductsOption(loaded, row).Value);
            Assert.False(StructureHelper.GetVpnExceededOption(loaded).Value);
        }

        [Fact]
        public void Scalance_HidesTheConnectionType_AndServicesDropTheServersAndTheResult()
        {
            var model = Load();
            // With nothing stored, Load leaves the other system chosen, with the connection type
            // hidden and unset and the Networks page shown.
            Assert.Equal("RemoteNetworksConfigurator.RemoteNetworks.Scalance", StructureHelper.GetRemoteNetworksOption(model).Value);
            Assert.False(StructureHelper.GetRemoteNetworksTypeOption(model).Visible);
            Assert.False(StructureHelper.GetRemoteNetworksTypeOption(model).HasValue);
            Assert.True(StructureHelper.GetPage(model, "Networks").Visible);

            Choose(model, StructureHelper.GetRemoteNetworksOption(model), Sinema);
            var servers = StructureHelper.GeSinemaProductUnitsList(model);
            UserSelectionConfiguratorListHelper.AddNewListElement(model, servers, _factory);
            _processor.ModelChanged(model, servers);
            // Switching to the services connection type empties the server list, including the row
            // just added, and hides both the Result and Networks pages.
            Choose(model, StructureHelper.GetRemoteNetworksTypeOption(model), "RemoteNetworksConfigurator.ConnectionType.Services");
            Assert.Equal(0, servers.Count);
            Assert.False(StructureHelper.GetPage(model, "Result").Visible);
            Assert.False(StructureHelper.GetPage(model, "Networks").Visible);
            var other = UserSelectionConfiguratorCompositionHelper.AddList(model, "Other", StructureHelper.GetPage(model, "System"), _factory);
            // UpdateCount on a list added under the System page as Other throws the configurator's
            // own exception type.
            Assert.Throws<RemoteNetworksConfiguratorException>(() => UserSelectionConfiguratorListHelper.UpdateCount(model, other, 1, _factory));
        }

        [Fact]
        public void ScalanceChosenAgainWithNoConnectionType_ShowsTheNetworksPage()
        {
            var model = Load();
            var system = StructureHelper.GetRemoteNetworksOption(model);
            Choose(model, system, Sinema);
            // Clearing the system value and reporting the change keeps the Networks page hidden;
            // choosing the other system again shows it.
            system.ClearValue();
            _processor.ModelChanged(model, system);
            Assert.False(StructureHelper.GetPage(model, "Networks").Visible);

            Choose(model, system, "RemoteNetworksConfigurator.RemoteNetworks.Scalance");
            Assert.True(StructureHelper.GetPage(model, "Networks").Visible);
        }
    }
}
