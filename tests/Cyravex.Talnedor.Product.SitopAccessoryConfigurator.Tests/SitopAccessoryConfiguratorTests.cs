/*
 * Builds the accessory configurator's root graph from a factory over one device in a fresh graph,
 * changes options, runs the factory's triggered actions for the changed names, and reads the
 * result through the factory's article actions. The helpers keep the order a change needs: set a
 * value, run Changed with the option's name, then read Articles. Each save and each load uses a
 * new persistence manager over the same graph and device, so a load sees only what the save wrote
 * there. Each test gets its own log folder, which Dispose deletes.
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
using Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Core;
using Xunit;

namespace Cyravex.Talnedor.Product.SitopAccessoryConfigurator.Tests
{
    /// <summary>
    /// Waiting: the master view model and its core ask IProductService (XmlProductService, 035) and
    /// the mall service; a positive distribution count asks IGroupService (XmlGroupService over the
    /// product database) whether the power supply is SIPLUS. So the distribution count stays 0 here.
    /// </summary>
    public class SitopAccessoryConfiguratorTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance keeps runs from sharing log files; the trailing slash
        /// is part of the folder string handed to the Logger.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        private readonly Logger _logger;
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");
        private readonly Device _device;
        private readonly SitopAccessoryConfiguratorFactory _factory;

        public SitopAccessoryConfiguratorTests()
        {
            // The device goes into the graph's only project; Single throws if the graph holds any
            // other number of projects.
            _device = _graph.CreateDevice(_graph.GetProjects(_graph.GetSolution()).Single(), "PS", "Sitop");
            // Only the device and GlobalSolutionGraph are set on the wrapper; the three null
            // constructor arguments leave its other services unset.
            _factory = new SitopAccessoryConfiguratorFactory(new ServiceWrapper(_device, null, null, null) { GlobalSolutionGraph = _graph });
            Directory.CreateDirectory(_logFolder);
            // MainAssembly is static and shared across tests, so it is set only when no earlier
            // test has set it.
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(SitopAccessoryConfiguratorTests).Assembly;
            _logger = new Logger(null, _logFolder, "1");
        }

        public void Dispose()
        {
            // The logger is disposed first so that its files are closed before Directory.Delete
            // removes the folder recursively.
            _logger.Dispose();
            Directory.Delete(_logFolder, true);
        }

        private SitopAccessoryPersistenceManager Persistence()
        {
            // A new manager on every call: saved state lives on the device and in the graph, not
            // in the manager.
            return new SitopAccessoryPersistenceManager(_logger, _device, new LocalGraphUserSelectionService(_graph, null, _device));
        }

        /// <summary>Runs, in the factory's order, the triggered actions that the named options trigger.</summary>
        private void Changed(IGraph model, params string[] names)
        {
            // Only options whose Name is among the given names count as changed, and every
            // matching action receives all of them.
            var changed = model.Nodes.OfType<UserSelectionConfiguratorBusinessObject>().Where(node => names.Contains(node.Name)).ToList();
            // Actions run in the factory's list order, skipping those whose triggers share no name
            // with the change.
            foreach (var action in _factory.TriggeredActions.Where(action => action.Triggers.Intersect(names).Any()))
                action.Execute(model, changed);
        }

        private IEnumerable<Tuple<string, int>> Articles(IGraph model)
        {
            // Concatenates every article action's output in factory order; ToList fixes the
            // sequence so Assert.Equal compares it element by element.
            return _factory.ArticleActions.SelectMany(action => action.GetArticles(model)).ToList();
        }

        private void Modules(IGraph model, params Tuple<string, int?>[] modules)
        {
            var list = StructureHelper.GetSelectivityModulesListOption(model);
            // UpdateCount first resizes the list to exactly as many rows as modules were given,
            // creating or removing rows through the model initializer.
            UserSelectionConfiguratorListHelper.UpdateCount(model, list, modules.Length, _factory.ModelInitializer);
            // Rows are taken in list order, so row i receives module i.
            var rows = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, list).ToList();
            for (var i = 0; i < rows.Count; i++)
            {
                StructureHelper.GetModuleMlfbOption(model, rows[i]).Value = modules[i].Item1;
                // A null count leaves the row's count option untouched, which the second test
                // relies on.
                if (modules[i].Item2.HasValue)
                    StructureHelper.GetModuleCountOption(model, rows[i]).Value = modules[i].Item2.Value;
            }
        }

        [Fact]
        public void SelectivityModulesBecomeArticlesByTheirCount_AndTheSavedChoiceGivesThemAgain()
        {
            var model = _factory.CreateRootGraph();
            Changed(model, "Selectivity");
            Assert.False(StructureHelper.GetCurrentDistributionOption(model).Value);
            Assert.Equal(0, StructureHelper.GetCurrentDistributionCountOption(model).Value);
            Assert.Equal(Constants.MonitoringValues, StructureHelper.GetMonitoringOption(model).AvailableValues);

            StructureHelper.GetCurrentDistributionOption(model).Value = true;
            Changed(model, "CurrentDistribution");
            Assert.True(StructureHelper.GetCurrentDistributionCountOption(model).Visible);
            // Two rows: module A with count 2 and module B with count 1.
            Modules(model, Tuple.Create("6EP4 A", (int?)2), Tuple.Create("6EP4 B", (int?)1));
            Changed(model, "SelectivityModules");
            Assert.False(StructureHelper.GetAdviceOption(model).Visible);
            // Each row becomes as many articles of quantity 1 as its count: A with 2 gives two
            // (A,1) entries, and B with 1 gives one (B,1).
            var expected = new[] { Tuple.Create("6EP4 A", 1), Tuple.Create("6EP4 A", 1), Tuple.Create("6EP4 B", 1) };
            Assert.Equal(expected, Articles(model));

            // Saved with an empty article list; only the option values are expected to reach the
            // device, and the SelectivityRequiredCount key must not.
            Persistence().Save(model, Enumerable.Empty<Tuple<string, int>>());
            Assert.False(_device.Properties.ContainsKey("SelectivityRequiredCount"));
            var loaded = _factory.CreateRootGraph();
            // Load returns true on finding the saved choice, and the fresh graph then yields the
            // same three articles without any triggered action being run.
            Assert.True(Persistence().Load(loaded, _factory.ModelInitializer));
            Assert.Equal(expected, Articles(loaded));
        }

        [Fact]
        public void WithoutCurrentDistribution_NoArticles_AndTheCountIsHiddenAndReset()
        {
            var model = _factory.CreateRootGraph();
            Changed(model, "Selectivity");
            Modules(model, Tuple.Create("6EP4 A", (int?)1), Tuple.Create("6EP4 B", (int?)null), Tuple.Create("6EP4 C", (int?)1));
            // The count is set to 5 before the distribution action runs, so its reset to 0 can be
            // seen.
            StructureHelper.GetCurrentDistributionCountOption(model).Value = 5;

            // CurrentDistribution is still false here, so its action hides the count and sets it
            // back to 0.
            Changed(model, "CurrentDistribution");
            Assert.Empty(Articles(model));
            Assert.False(StructureHelper.GetCurrentDistributionCountOption(model).Visible);
            Assert.Equal(0, StructureHelper.GetCurrentDistributionCountOption(model).Value);

            // A row without a count ends the articles there.
            StructureHelper.GetCurrentDistributionOption(model).Value = true;
            // The distribution is switched on without running Changed, because the article actions
            // read the value directly: A with count 1 yields one article, and C is never reached.
            Assert.Equal(new[] { Tuple.Create("6EP4 A", 1) }, Articles(model));
        }

        [Fact]
        public void AnUnknownMonitoringValueOrListIsRefused()
        {
            var model = _factory.CreateRootGraph();
            // Only values in Constants.MonitoringValues are accepted; the check happens when the
            // Monitoring action runs, not when the value is set.
            StructureHelper.GetMonitoringOption(model).Value = "Other";
            Assert.Throws<ArgumentOutOfRangeException>(() => Changed(model, "Monitoring"));

            // A list named Other is added to the Selectivity page; UpdateCount on a list the
            // configurator does not know throws the configurator's own exception type.
            var other = UserSelectionConfiguratorCompositionHelper.AddList(model, "Other", UserSelectionStructureHelper.GetPage(model, "Selectivity"), _factory.ModelInitializer);
            Assert.Throws<SitopAccessoryConfiguratorException>(() => UserSelectionConfiguratorListHelper.UpdateCount(model, other, 1, _factory.ModelInitializer));
        }
    }
}
