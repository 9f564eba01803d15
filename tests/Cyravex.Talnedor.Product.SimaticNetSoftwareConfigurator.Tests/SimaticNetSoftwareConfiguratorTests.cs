/*
 * Tests the SIMATIC NET software configurator on a bare in-memory solution graph, with no product
 * or locale services. Each test gets its own graph with one device, a factory over it, a user
 * selection service that stores choices on that device, and a logger in a temporary folder that
 * Dispose removes. LoadModel builds the model and loads it from the device, Rows fills a software
 * list with given article numbers, and Articles collects what the article actions yield. The tests
 * check that only chosen rows of the list matching the connection mode become articles, that a
 * saved choice reloads, and how clearing behaves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Core;
using Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.ValueObjects;
using Xunit;

namespace Cyravex.Talnedor.Product.SimaticNetSoftwareConfigurator.Tests
{
    /// <summary>
    /// Waiting: the core (its mall service resolves IProductService) and the articles placed on the
    /// device wait for XmlProductService (035); the triggered actions that offer software read the
    /// current culture and wait for LocaleAppComponent.
    /// </summary>
    public class SimaticNetSoftwareConfiguratorTests : IDisposable
    {
        private const string Page = StructureNames.MainPage.Name;
        /// <summary>
        /// A unique folder per test instance under the temp path, ending in a slash.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        private readonly Logger _logger;
        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts with its own graph,
        /// device and factory.
        /// </summary>
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");
        private readonly Device _device;
        private readonly IUserSelectionService _service;
        private readonly SimaticNetSoftwareConfiguratorFactory _factory;

        public SimaticNetSoftwareConfiguratorTests()
        {
            _device = _graph.CreateDevice(_graph.GetProjects(_graph.GetSolution()).Single(), "Net", "SimaticNetSoftware");
            // Keeps the user's choices on _device inside _graph; one argument is null.
            _service = new LocalGraphUserSelectionService(_graph, null, _device);
            _factory = new SimaticNetSoftwareConfiguratorFactory(new SimaticNetSoftwareConfiguratorMetaInfos(_graph, null, null, null, null));
            Directory.CreateDirectory(_logFolder);
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(SimaticNetSoftwareConfiguratorTests).Assembly;
            // Created only after the main assembly is set and the log folder exists.
            _logger = new Logger(null, _logFolder, "1");
        }

        public void Dispose()
        {
            // The logger is disposed first, because the next line deletes the folder it logs into,
            // with everything in it.
            _logger.Dispose();
            Directory.Delete(_logFolder, true);
        }

        /// <summary>A new model loaded from the device as the core loads it, then put in "with device" mode.</summary>
        private IGraph LoadModel()
        {
            var model = _factory.CreateRootGraph();
            // Load's result is not checked here; the first test asserts it only for the reload
            // after a save.
            UserSelectionPersistenceManager.CreateManagerWithPersistence(_logger, _device, _service).Load(model, _factory);
            UserSelectionStructureHelper.GetStringOnPage(model, Page, StructureNames.MainPage.Connection).Value = Constants.ConnectionWithDevice;
            return model;
        }

        private IEnumerable<Tuple<string, int>> Articles(IGraph model)
        {
            // ToList fixes the result at the time of the call, so later option changes do not
            // alter an answer already taken.
            return _factory.ArticleActions.SelectMany(action => action.GetArticles(model)).ToList();
        }

        /// <summary>Gives the list the mlfbs as rows and returns the chosen flags of the rows.</summary>
        private List<UserSelectionConfiguratorOptionalBool> Rows(IGraph model, string list, params string[] mlfbs)
        {
            var option = UserSelectionStructureHelper.GetListOnPage(model, Page, list);
            // Resizes the list to exactly one row per article number, e.g. two rows for "6GK1 A"
            // and "6GK1 B"; the loop below indexes mlfbs by row and relies on this count.
            UserSelectionConfiguratorListHelper.UpdateCount(model, option, mlfbs.Length, _factory);
            var rows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, option).ToList();
            for (var i = 0; i < rows.Count; i++)
                UserSelectionStructureHelper.GetChildString(model, rows[i], StructureNames.MainPage.SoftwareMlfb).Value = mlfbs[i];
            // Returns the chosen flags in row order, so index i belongs to mlfbs[i].
            return rows.Select(row => UserSelectionStructureHelper.GetChildBool(model, row, StructureNames.MainPage.SoftwareChosen)).ToList();
        }

        [Fact]
        public void ChosenSoftwareBecomesArticles_AndTheSavedChoiceGivesThemAgain()
        {
            var model = LoadModel();
            // No row is chosen yet, so there is no article.
            Assert.Empty(Articles(model));

            // Choosing only the second row yields its article number once, with quantity 1.
            Rows(model, StructureNames.MainPage.Software, "6GK1 A", "6GK1 B")[1].Value = true;
            Assert.Equal(new[] { Tuple.Create("6GK1 B", 1) }, Articles(model));
            // An empty article list is saved: the choice itself is kept through the model, and the
            // reload below derives the articles from it again.
            UserSelectionPersistenceManager.CreateManagerWithPersistence(_logger, _device, _service).Save(model, Enumerable.Empty<Tuple<string, int>>());

            var loaded = _factory.CreateRootGraph();
            // The reload into a fresh model must succeed and give the same single article.
            Assert.True(UserSelectionPersistenceManager.CreateManagerWithPersistence(_logger, _device, _service).Load(loaded, _factory));
            Assert.Equal(new[] { Tuple.Create("6GK1 B", 1) }, Articles(loaded));
        }

        [Fact]
        public void OnlyTheListOfTheConnectionModeGivesArticles()
        {
            var model = LoadModel();
            // A chosen row of the AllSoftware list does not count while the connection mode is
            // "with device".
            Rows(model, StructureNames.MainPage.AllSoftware, "6GK1 C")[0].Value = true;

            Assert.Empty(Articles(model));
        }

        [Fact]
        public void ClearSelection_KeepsListsWhileAConnectionIsChosen_ResetsFlagsToFalse_AndRefusesUnknownLists()
        {
            var model = LoadModel();
            var chosen = Rows(model, StructureNames.MainPage.Software, "6GK1 A");
            chosen[0].Value = true;

            // Clearing the list keeps its row, since a connection is chosen; clearing the flag
            // sets it to false instead of removing its value.
            _factory.ClearSelection(model, UserSelectionStructureHelper.GetListOnPage(model, Page, StructureNames.MainPage.Software));
            _factory.ClearSelection(model, chosen[0]);

            Assert.Equal(1, UserSelectionStructureHelper.GetListOnPage(model, Page, StructureNames.MainPage.Software).Count);
            Assert.True(chosen[0].HasValue);
            Assert.False(chosen[0].Value);
            // A list the factory does not know; asking the factory to size it throws the
            // configurator's exception.
            var other = UserSelectionConfiguratorCompositionHelper.AddList(model, "Other", UserSelectionStructureHelper.GetPage(model, Page), _factory);
            Assert.Throws<SimaticNetSoftwareConfiguratorException>(() => UserSelectionConfiguratorListHelper.UpdateCount(model, other, 1, _factory));
        }
    }
}
