/*
 * Runs the user-selection engine against the real configurators and catalogue. Each test builds a
 * root model from a configurator factory, then drives it through the processor, the persistence
 * manager or the list helpers, and checks option values, available values and article lists. xUnit
 * creates a new instance for each test, so every test gets its own temp log folder and a graph
 * with one solution, one project and one device, all removed again in Dispose. Saved selections
 * live in the device's "UserSelections" property as "key:value;" pairs, which tests read and
 * overwrite directly.
 */
using System;
using System.IO;
using System.Linq;
using Cyravex.Base.Locale;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Core;
using Cyravex.Base.Prism.SelectionTool.BaseModules.AsiSystemConfigurator.Helper;
using Cyravex.Base.Prism.SelectionTool.BaseModules.UserSelectorAccessoryChooser.EnergyTransformerSelector.Core;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Base.Text;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.ComponentModel;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Cyravex.Talnedor.Base.UserSelection.Engine.Model;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Tests
{
    /// <summary>
    /// The processor, the persistence and the lists through the program's own configurators over
    /// the product catalogue: 003's energy transformer selector and its AS-i system configurator.
    /// </summary>
    public class EngineTests : IDisposable
    {
        /// <summary>
        /// A folder unique to this instance, named by a new GUID under the system temp path; the
        /// constructor creates it and Dispose deletes it with its contents.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        private readonly Logger _logger;
        /// <summary>
        /// Builds the AS-i root models for the persistence, list and update tests, and is passed to
        /// Load and Update as their initializer.
        /// </summary>
        private readonly AsiSystemConfiguratorFactory _configurator = new AsiSystemConfiguratorFactory(Catalogue.Products, new AsiConfiguratorHost());
        /// <summary>
        /// The graph starts with exactly one solution and one project, which the constructor's
        /// Single() relies on.
        /// </summary>
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");
        private readonly Device _device;
        private readonly IUserSelectionService _service;

        public EngineTests()
        {
            // Every manager and service in this class is bound to this one device, so what one
            // manager saves is what the next one loads.
            _device = _graph.CreateDevice(_graph.GetProjects(_graph.GetSolution()).Single(), "D1", "OtherDevice");
            // Saved articles go into _graph under this device, which is where the tests look for
            // them with GetArticles.
            _service = new LocalGraphUserSelectionService(_graph, Catalogue.Products, _device);
            // The folder has to exist before the Logger is created over it.
            Directory.CreateDirectory(_logFolder);
            _logger = new Logger(null, _logFolder, "1");
        }

        public void Dispose()
        {
            // Dispose the logger first so it holds no files when the folder and everything in it
            // are deleted.
            _logger.Dispose();
            Directory.Delete(_logFolder, true);
        }

        /// <summary>
        /// A new manager on each call keeps no state in memory, so a later manager sees only what
        /// earlier ones wrote to the device.
        /// </summary>
        private IUserSelectionPersistenceManager NewManager()
        {
            return UserSelectionPersistenceManager.CreateManagerWithPersistence(_logger, _device, _service);
        }

        /// <summary>
        /// Single() throws unless the model holds exactly one AS-i system composition; the two
        /// helpers below look their options up beneath it.
        /// </summary>
        private static UserSelectionConfiguratorComposition AsiSystem(IGraph model) => new AsiConfiguratorHost().GetAsiSystemCompositions(model).Single();

        private static UserSelectionConfiguratorOptionalString PowerSupply(IGraph model) => AsiStructureHelper.GetPowerSupplyTypeOption(model, AsiSystem(model));

        /// <summary>
        /// Its Count is the number of slave rows; UpdateCount grows it and RemoveListElement
        /// shrinks it.
        /// </summary>
        private static UserSelectionConfiguratorList Slaves(IGraph model) => UserSelectionStructureHelper.GetChildList(model, AsiSystem(model), "Slaves");

        /// <summary>
        /// ExecuteAll offers the catalogue's base units and the transformers the defaults allow; a
        /// change reruns the filter, and the articles follow the selection.
        /// </summary>
        [Fact]
        public void Processor_RunsTriggeredActionsAndCalculatesTheArticles()
        {
            var factory = new EnergyTransformerSelectorFactory("EnergyTransformer400VSelector");
            // The triggered actions recompute options when something changes, and the article
            // actions turn the current selection into (article number, quantity) tuples.
            var processor = new UserSelectionConfiguratorProcessor(factory.TriggeredActions, factory.ArticleActions);
            var model = factory.CreateRootGraph();
            // Runs every triggered action once, so the available values hold something before
            // anything is chosen.
            processor.ExecuteAll(model);
            var transformer = UserSelectionStructureHelper.GetStringOnPage(model, "FirstPage", "EnergyTransformerMlfb");
            Assert.Equal(new[] { "6ES7193-6BP00-0DA0" }, UserSelectionStructureHelper.GetStringOnPage(model, "FirstPage", "BaseUnit").AvailableValues);
            Assert.Equal(new[] { "6ES7193-6ET00-0AA0" }, transformer.AvailableValues);

            // Setting Value reruns no rules; only ModelChanged with this option runs its actions
            // and returns the articles.
            transformer.Value = "6ES7193-6ET00-0AA0";
            // A one-phase transformer on the default three-phase connection is ordered once per phase.
            Assert.Equal(new[] { Tuple.Create("6ES7193-6BP00-0DA0", 1), Tuple.Create("6ES7193-6ET00-0AA0", 3) }, processor.ModelChanged(model, transformer));

            var cableLength = UserSelectionStructureHelper.GetIntOnPage(model, "FirstPage", "CableLength");
            // Raised from its default, which the stored "CableLength:5;" in the core test shows to
            // be 5.
            cableLength.Value = 10;
            // The transformer's rated load no longer drives the longer secondary cable.
            Assert.Equal(new[] { Tuple.Create("6ES7193-6BP00-0DA0", 1) }, processor.ModelChanged(model, cableLength));
            // The filter now offers no transformer at all, which matches the article list above
            // dropping it.
            Assert.Empty(transformer.AvailableValues);
        }

        /// <summary>
        /// The energy transformer selector opened on the device as 044's device creator joins its core
        /// (the program's change tracking, text, commercial and locale services; no waiting popup or
        /// dialog service, both WPF): the selection saved for the device is restored and the rules run,
        /// and an edit in a transaction is saved with the articles it leaves when the transaction closes.
        /// </summary>
        [Fact]
        public void Core_RestoresTheDevicesSelection_AndSavesAnEditOnClosingTheTransaction()
        {
            // Each call builds a core over a new persistence manager, so each core reads the
            // device's stored selection when it opens.
            var first = OpenEnergyTransformerSelector();
            UserSelectionStructureHelper.GetStringOnPage(first.Model, "FirstPage", "EnergyTransformerMlfb").Value = "6ES7193-6ET00-0AA0";
            // Only after Reset do the selection and its articles show up on the device, as the
            // assert below and the second core's restored value show.
            first.Reset();
            // A one-phase transformer on the default three-phase connection is ordered once per phase.
            Assert.Equal(new[] { Tuple.Create("6ES7193-6BP00-0DA0", 1), Tuple.Create("6ES7193-6ET00-0AA0", 3) },
                _graph.GetArticles<Article>(_device).Select(article => Tuple.Create(article.Mlfb, article.ProposedOrderQuantity)));

            // A second core over the same device restores the transformer that the first one
            // saved.
            var core = OpenEnergyTransformerSelector();
            var transformer = UserSelectionStructureHelper.GetStringOnPage(core.Model, "FirstPage", "EnergyTransformerMlfb");
            Assert.Equal("6ES7193-6ET00-0AA0", transformer.Value);
            Assert.Equal(new[] { "6ES7193-6ET00-0AA0" }, transformer.AvailableValues);
            var changes = 0;
            // Counts the ModelChanged events to prove they are held back while the transaction is
            // open.
            core.ModelChanged += () => changes++;

            // While the transaction is open, edits are neither saved nor announced.
            core.OpenTransaction();
            UserSelectionStructureHelper.GetIntOnPage(core.Model, "FirstPage", "CableLength").Value = 10;
            Assert.Equal(0, changes);
            // The property still holds the value from before the edit.
            Assert.Contains("CableLength:5;", (string)_device.Properties["UserSelections"]);
            // Closing the transaction saves once and raises ModelChanged once.
            core.CloseTransaction();

            Assert.Equal(1, changes);
            Assert.Contains("CableLength:10;", (string)_device.Properties["UserSelections"]);
            // The transformer is saved with an empty value, because the longer cable leaves no
            // transformer to choose.
            Assert.EndsWith("EnergyTransformerMlfb:;", (string)_device.Properties["UserSelections"]);
            Assert.Equal("6ES7193-6BP00-0DA0", _graph.GetArticles<Article>(_device).Single().Mlfb);
        }

        private UserSelectionConfiguratorCore OpenEnergyTransformerSelector()
        {
            var factory = new EnergyTransformerSelectorFactory("EnergyTransformer400VSelector");
            var services = Catalogue.Container;
            // The factory fills two parameters, and the two nulls leave out the services the
            // summary names; services come from Catalogue.Container.
            return new UserSelectionConfiguratorCore(NewManager(), services.Resolve<IChangeTrackingService>(), factory, factory, services.Resolve<ITextAppComponent>(),
                services.Resolve<ICommercialService>(), null, services.Resolve<ILocaleAppComponent>(), null, _service);
        }

        [Fact]
        public void Persistence_SavesAndLoadsASelection()
        {
            var model = _configurator.CreateRootGraph();
            // Grows the Slaves list to three rows, which the configurator creates.
            UserSelectionConfiguratorListHelper.UpdateCount(model, Slaves(model), 3, _configurator);
            // Last() is row index 2; its count of 7 is read back from items[2] after loading.
            AsiStructureHelper.GetSlaveCountOption(model, AsiStructureHelper.GetSlaveRows(model, AsiSystem(model)).Last()).Value = 7;
            // The value holds ':', ';' and '\', the same kind of characters as the stored
            // "key:value;" format, so the round trip shows they survive saving.
            PowerSupply(model).Value = "a:b;c\\";
            // Save writes the selection into the device property and puts the given single article
            // on the device.
            NewManager().Save(model, new[] { System.Tuple.Create("6ES7193-6BP00-0DA0", 1) });

            var loaded = _configurator.CreateRootGraph();
            var manager = NewManager();
            Assert.True(manager.HasSavedSelections());
            // Load returns true only when every stored pair could be applied to the fresh model.
            Assert.True(manager.Load(loaded, _configurator));

            Assert.Equal("a:b;c\\", PowerSupply(loaded).Value);
            // An option never set before saving still has no value after loading.
            Assert.False(AsiStructureHelper.GetAsiMasterMlfbOption(loaded, AsiSystem(loaded)).HasValue);
            var items = AsiStructureHelper.GetSlaveRows(loaded, AsiSystem(loaded)).ToList();
            // The list is rebuilt with three rows whose TreeIds number them 0, 1 and 2.
            Assert.Equal(new[] { "AsiSystem.Slaves.0", "AsiSystem.Slaves.1", "AsiSystem.Slaves.2" }, items.Select(item => item.TreeId));
            Assert.Equal(7, AsiStructureHelper.GetSlaveCountOption(loaded, items[2]).Value);
            Assert.Equal("6ES7193-6BP00-0DA0", _graph.GetArticles<Article>(_device).Single().Mlfb);
        }

        [Fact]
        public void RemovingAListElement_RenumbersTheRest()
        {
            var model = _configurator.CreateRootGraph();
            var items = Slaves(model);
            UserSelectionConfiguratorListHelper.UpdateCount(model, items, 3, _configurator);
            // Captured before the removal, so the same row objects can be compared after it.
            var children = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, items).ToList();

            UserSelectionConfiguratorListHelper.RemoveListElement(model, items, children[0]);

            Assert.Equal(2, items.Count);
            // The two remaining rows keep their order and identity.
            Assert.Equal(new[] { children[1], children[2] }, UserSelectionConfiguratorListHelper.GetOrderedChildren(model, items));
            // The old third row was "AsiSystem.Slaves.2"; after the removal its option is
            // renumbered to index 1.
            Assert.Equal("AsiSystem.Slaves.1.SlaveCount", AsiStructureHelper.GetSlaveCountOption(model, children[2]).TreeId);
            // Removing a row that is no longer in the list throws.
            Assert.Throws<UserSelectionConfiguratorException>(() => UserSelectionConfiguratorListHelper.RemoveListElement(model, items, children[0]));
        }

        [Fact]
        public void Load_AppliesWhatItCanAndReportsBadOrUnknownPairs()
        {
            // Four pairs: a list count of 2, a count of "abc" that is not a number, the unknown
            // key "AsiSystem.Gone", and a valid power supply value.
            _device.Properties["UserSelections"] = "AsiSystem.Slaves:2;AsiSystem.Slaves.1.SlaveCount:abc;AsiSystem.Gone:1;AsiSystem.AsiPowerSupplyType:None;";
            var model = _configurator.CreateRootGraph();

            // The bad and unknown pairs make Load return false, but the asserts below show the
            // valid pairs were still applied.
            Assert.False(NewManager().Load(model, _configurator));

            Assert.Equal(2, Slaves(model).Count);
            Assert.Equal("None", PowerSupply(model).Value);
        }

        [Fact]
        public void Update_ReloadsOnlyWhenTheStoredSelectionChanged()
        {
            var manager = NewManager();
            var model = _configurator.CreateRootGraph();
            PowerSupply(model).Value = "AsiPower";
            // Saved with an empty article list; only the selection matters here.
            manager.Save(model, Enumerable.Empty<System.Tuple<string, int>>());

            // The stored string is unchanged since this manager saved it, so Update returns false
            // and leaves the model as it is.
            Assert.False(manager.Update(model, _configurator));
            // Writing the property directly changes the stored selection behind the manager's
            // back.
            _device.Properties["UserSelections"] = "AsiSystem.AsiPowerSupplyType:None;";
            Assert.True(manager.Update(model, _configurator));
            Assert.Equal("None", PowerSupply(model).Value);

            // A manager without persistence has no device: it reports no saved selections, yet
            // Load and Update both return true.
            var none = UserSelectionPersistenceManager.CreateManagerWithoutPersistence(_logger, _service);
            Assert.False(none.HasSavedSelections());
            Assert.True(none.Load(model, _configurator) && none.Update(model, _configurator));
        }
    }
}
