/*
 * Tests the RFID ident configurator end to end against shared test services. The constructor
 * builds the factory for a fresh RfidSystems device and a processor over that factory's triggered
 * and article actions. Each test then drives a model through Load, option changes and Save. Load
 * builds a new root graph, restores the device's stored selections through a new persistence
 * manager and runs every triggered action, so each reload shows what Save wrote. The last tests
 * exercise the IO-Link port action, the repairer of stored selection strings, the optical plant
 * creator and the plant persistence update outside that path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Helper;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Helper;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.SelectionTool.Platform.Data.DatabaseService;
using Cyravex.SelectionTool.Platform.Product;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.IdentConfigurator.Common;
using Cyravex.Talnedor.Product.IdentConfigurator.CodeReaderConfigurator;
using Cyravex.Talnedor.Product.IdentConfigurator.Core;
using Cyravex.Talnedor.Product.IdentConfigurator.Core.ResultCalculation;
using Cyravex.Talnedor.Product.IdentConfigurator.Helper;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentFactory;
using Cyravex.Talnedor.Product.IdentConfigurator.IdentPlantConfigurator;
using Xunit;

namespace Cyravex.Talnedor.Product.IdentConfigurator.Tests
{
    /// <summary>
    /// An RFID system configured as the configurator core of IdentFactoryHelper runs it, beneath the
    /// core itself (its loading names WPF's MessageBoxButton, 055's UserSelectionConfiguratorCore):
    /// the factory the helper picks for the device, the saved choice loaded, all triggered actions
    /// run, then those of each changed option, the result saved into the device.
    /// </summary>
    public class IdentConfiguratorTests
    {
        /// <summary>
        /// The only reader expected at a read distance of 40, and the value put into the reader
        /// option.
        /// </summary>
        private const string Reader = "6GT2801-1CA10";
        private const string Transponder = "6GT2600-0AD10";
        /// <summary>
        /// Offered second, after Transponder, at a distance of 40; it is never chosen, so the saved
        /// article list holds only Transponder and Reader.
        /// </summary>
        private const string LongRangeTransponder = "6GT2600-0AB10";
        /// <summary>
        /// xUnit makes a new class instance for every test, so each test starts with its own device
        /// and a factory built for it.
        /// </summary>
        private readonly Device _device = Services.NewDevice("RfidSystems");
        private readonly IUserSelectionConfiguratorFactory _factory;
        /// <summary>
        /// Needs the factory's action sets, so it is built after _factory; ExecuteAll, ModelChanged
        /// and GetArticles all go through it.
        /// </summary>
        private readonly UserSelectionConfiguratorProcessor _processor;

        public IdentConfiguratorTests()
        {
            // Supplies only the product service, logger, solution graph and device; every other
            // slot of the wrapper is null.
            var wrapper = new ServiceWrapper(Services.Get<IProductService>(), null, Services.Get<ILogger>(), null, null, Graph, _device, null, null, null, null, null, null);
            _factory = IdentFactoryHelper.CreateFactory(_device, wrapper);
            _processor = new UserSelectionConfiguratorProcessor(_factory.TriggeredActions, _factory.ArticleActions);
        }

        /// <summary>
        /// Resolved on every access rather than cached; the constructor, the helpers and the tests
        /// all read it here.
        /// </summary>
        private static ISolutionGraph Graph => Services.Get<ISolutionGraph>();

        /// <summary>
        /// A fresh manager at each call, always bound to _device, so nothing is carried between a
        /// Save and a later Load by the manager itself.
        /// </summary>
        private IdentPersistenceManagerWithActions Persistence() => new IdentPersistenceManagerWithActions(Services.Get<ILogger>(), _device,
            new LocalGraphUserSelectionService(Graph, Services.Get<IProductService>(), _device));

        /// <summary>
        /// Load must succeed, which is asserted, before ExecuteAll runs; running the triggered
        /// actions after loading lets them work from the restored selections rather than from
        /// defaults.
        /// </summary>
        private IGraph Load()
        {
            var model = _factory.CreateRootGraph();
            Assert.True(Persistence().Load(model, new CommonModelInitializer(Services.Get<IProductService>())));
            _processor.ExecuteAll(model);
            return model;
        }

        /// <summary>
        /// Returns the processor's article list for this change as (order number, quantity) pairs;
        /// ToList materializes it so the tests can compare it and save it.
        /// </summary>
        private List<Tuple<string, int>> Choose(IGraph model, UserSelectionConfiguratorOptionalString option, string value)
        {
            option.Value = value;
            return _processor.ModelChanged(model, option).ToList();
        }

        [Fact]
        public void AReaderAndTransponderForTheReadDistance_GoIntoTheDevice_AndTheSavedChoiceGivesThemAgain()
        {
            // Before any configuration, checks that the device type belongs to the identification
            // family and that the application service lists the IdentConfigurator module for it.
            var products = Services.Get<IProductService>();
            Assert.Equal("IdentificationSystems", products.GetDeviceFamily("RfidSystems").Name);
            Assert.Contains("IdentConfigurator", new ProductApplicationService(Services.Get<IApplicationDatabaseService>(), products).GetModules(_device, Graph));
            var model = Load();
            var distance = RfidStructureHelper.GetReadDistanceOption(model);
            // At a distance of 40 the processor shows the reader page and narrows both option
            // lists; the next test shows that 60 empties them.
            distance.Value = 40;
            _processor.ModelChanged(model, distance);
            Assert.True(UserSelectionStructureHelper.GetPage(model, "TransponderAndReaderPage").Visible);
            var reader = RfidStructureHelper.GetReaderMlfbOption(model);
            var transponder = RfidStructureHelper.GetTransponderMlfbOption(model);
            Assert.Equal(new[] { Reader }, reader.AvailableValues);
            Assert.Equal(new[] { Transponder, LongRangeTransponder }, transponder.AvailableValues);
            Choose(model, reader, Reader);
            var articles = Choose(model, transponder, Transponder);
            // With both options chosen, the list puts the transponder before the reader, each with
            // quantity 1.
            Assert.Equal(new[] { Tuple.Create(Transponder, 1), Tuple.Create(Reader, 1) }, articles);
            Persistence().Save(model, articles);

            // Save put the articles on the device in the same order as the list passed to it.
            Assert.Equal(new[] { Transponder, Reader }, Graph.GetArticles(_device).Select(article => article.Mlfb));
            // A second Load builds a new model from what was saved, and the processor derives the
            // same list from it, so the choice round-trips.
            Assert.Equal(articles, _processor.GetArticles(Load()));
        }

        [Fact]
        public void AReadDistanceBeyondTheReader_OrAnotherSystem_LeavesNoReaderAndNothingToOrder()
        {
            var model = Load();
            var distance = RfidStructureHelper.GetReadDistanceOption(model);
            distance.Value = 40;
            _processor.ModelChanged(model, distance);
            Choose(model, RfidStructureHelper.GetReaderMlfbOption(model), Reader);
            Choose(model, RfidStructureHelper.GetTransponderMlfbOption(model), Transponder);

            // Raising the distance to 60 at once gives an empty article list, hides the reader
            // page and leaves no reader offered, even though one was chosen.
            distance.Value = 60;
            Assert.Empty(_processor.ModelChanged(model, distance));
            Assert.False(UserSelectionStructureHelper.GetPage(model, "TransponderAndReaderPage").Visible);
            Assert.Empty(RfidStructureHelper.GetReaderMlfbOption(model).AvailableValues);

            // Going back to 40 before changing the system isolates the second cause: the system
            // change alone empties the articles and the reader list.
            distance.Value = 40;
            _processor.ModelChanged(model, distance);
            Assert.Empty(Choose(model, RfidStructureHelper.GetSystemOption(model), "RfidConfigurator.PropertiesPage.System.RF300"));
            Assert.Empty(RfidStructureHelper.GetReaderMlfbOption(model).AvailableValues);
        }

        [Fact]
        public void AnotherPortOnTheSameMaster_MovesTheIoLinkConnectionToThatPort()
        {
            var project = Graph.GetProjects(Graph.GetSolution()).First();
            var master = SolutionFactory.CreateModule("6ES7147-5JD00-0BA0");
            // The master module goes into a device of its own in the first project of the
            // solution.
            Graph.AddArticle(Graph.CreateDevice(project, "Station", "ET200_AL"), master);
            // Port 2 of the master, stored zero-based.
            ActionsHelper.CreateBusinessConnection(master, "1", _device, Graph);
            // The model is built without Load, so no triggered actions run and only the two
            // options set below drive the update.
            var model = _factory.CreateRootGraph();
            CommonStructureHelper.GetIdentCommunicationDeviceOption(model).Value = master.Id;
            CommonStructureHelper.GetIoLinkPortOption(model).Value = "1";

            // The action returns nothing here. Its effect is checked on the master's connection:
            // Single fails if a second IoLinkDevice connection had been added instead of the
            // existing one being changed.
            Assert.Empty(ActionsHelper.UpdateIoLinkAction(model, Graph, _device, Services.Get<IProductService>()).ToList());
            var connection = ConnectionHelper.GetConnections(Graph, master).Single(item => item.ConnectionType == "IoLinkDevice");
            Assert.Equal("0", connection.Properties["IoLinkPortNumber"]);
        }

        [Fact]
        public void RepairingAnOldDevice_KeepsTheKeysItAdds_WhileDroppingTheOldOnes()
        {
            // Uses a graph of its own, so the repair sees exactly this one device.
            var graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");
            var device = graph.CreateDevice(graph.GetProjects(graph.GetSolution()).Single(), "D", "RfidSystems");
            // Stored selections are key:value pairs, each ended by a semicolon; this one holds a
            // system key and a communication master-module key.
            device.Properties["UserSelections"] = "RfidConfigurator.PropertiesPage.System:RfidConfigurator.PropertiesPage.System.RF200;RfidConfigurator.CommunicationPage.IoLinkMasterModuleMlfb:6ES7147-5JD00-0BA0;";

            // MustRepairSolutionGraph returns a delegate for the given version, which the test
            // invokes at once.
            IdentConfiguratorRepairer.MustRepairSolutionGraph(graph, "1.0").Invoke();

            // After the repair the master-module key is gone, the system key stays first, and two
            // keys follow it in this order.
            Assert.Equal(new[] { "RfidConfigurator.PropertiesPage.System", "RfidConfigurator.TransponderAndReaderPage.AntennaCount", "RfidConfigurator.CommunicationPage.ReaderCommunicationType" },
                UserSelectionPersistenceHelper.GetUserSelections(device, null).Select(pair => pair.Key));
        }

        [Fact]
        public void AnOpticalPlantWithNoReaderChosen_GivesNoDevicesAndNoError()
        {
            var plant = Services.NewDevice("IdentPlantConfiguration");
            var wrapper = new ServiceWrapper(Services.Get<IProductService>(), null, Services.Get<ILogger>(), null, null, Graph, plant, null, null, null, null, null, null);
            var codeReaderModel = new CodeReaderConfiguratorFactory(wrapper, Graph, plant).CreateRootGraph();
            CodeReaderStructureHelper.GetStationaryOrMobileOption(codeReaderModel).Value = "CodeReaderConfigurator.System.StationaryOrMobile.Mobile";
            // The result graph is a new solution with one project, so the creator has a target;
            // only the code reader model, set to mobile, is supplied.
            var calculator = new ResultCalculator(wrapper, null, null, codeReaderModel, null, null)
            {
                ResultSolutionGraph = SolutionFactory.CreateGraphWithSolutionAndProject("tempSolution", "Plant")
            };

            // Any exception would fail the test, which is how the absence of an error is checked.
            new OpticalIdentificationCreator(calculator).CreatePlantDevices();

            Assert.Empty(calculator.ResultSolutionGraph.GetIdentifiables<Device>());
        }

        [Fact]
        public void APlantLoadedThenUpdatedBeforeAnySave_ReportsNothingChanged()
        {
            var plant = Services.NewDevice("IdentPlantConfiguration");
            // The plant starts with one stored selection, the identification type.
            plant.Properties["UserSelections"] = "IdentPlant.StartPage.IdentificationType:Rfid;";
            var wrapper = new ServiceWrapper(Services.Get<IProductService>(), null, Services.Get<ILogger>(), null, null, Graph, plant, null, null, null, null, null, null);
            var model = new IdentPlantConfiguratorFactory(wrapper).CreateRootGraph();
            var persistence = new IdentPlantPersistenceManager(Services.Get<ILogger>(), plant, new LocalGraphUserSelectionService(Graph, Services.Get<IProductService>(), plant));
            var initializer = new CommonModelInitializer(Services.Get<IProductService>());

            persistence.Load(model, initializer);

            // Update called right after Load with the same initializer must return false, meaning
            // the model holds nothing beyond what was stored.
            Assert.False(persistence.Update(model, initializer));
        }
    }
}
