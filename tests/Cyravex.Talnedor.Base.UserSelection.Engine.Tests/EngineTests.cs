using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Services;
using Cyravex.Graph;
using Cyravex.Logging;
using Cyravex.Reflection;
using Cyravex.Talnedor.Base.UserSelection.Engine.Core;
using Cyravex.Talnedor.Base.UserSelection.Engine.Helper;
using Xunit;

namespace Cyravex.Talnedor.Base.UserSelection.Engine.Tests
{
    public class EngineTests : IDisposable
    {
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
        private readonly Logger _logger;
        private readonly Configurator _configurator = new Configurator();
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "Project");
        private readonly Device _device;
        private readonly IUserSelectionService _service;

        public EngineTests()
        {
            _device = _graph.CreateDevice(_graph.GetProjects(_graph.GetSolution()).Single(), "D1", "OtherDevice");
            _service = new LocalGraphUserSelectionService(_graph, Catalogue.Products, _device);
            Directory.CreateDirectory(_logFolder);
            if (AssemblyHelper.MainAssembly == null)
                AssemblyHelper.MainAssembly = typeof(EngineTests).Assembly;
            _logger = new Logger(null, _logFolder, "1");
        }

        public void Dispose()
        {
            _logger.Dispose();
            Directory.Delete(_logFolder, true);
        }

        private IUserSelectionPersistenceManager NewManager()
        {
            return UserSelectionPersistenceManager.CreateManagerWithPersistence(_logger, _device, _service);
        }

        [Fact]
        public void Processor_RunsTriggeredActionsAndCalculatesTheArticles()
        {
            var processor = new UserSelectionConfiguratorProcessor(_configurator.TriggeredActions, _configurator.ArticleActions);
            var model = _configurator.CreateRootGraph();
            processor.ExecuteAll(model);
            Assert.Equal("M", Configurator.Size(model).Value);

            Configurator.Extra(model).Value = true;
            UserSelectionConfiguratorListHelper.AddNewListElement(model, Configurator.Items(model), _configurator);
            var articles = processor.ModelChanged(model, Configurator.Items(model));

            Assert.Equal(new[] { System.Tuple.Create("L", 2) }, articles);
            Assert.Equal(new[] { "L", "XL" }, Configurator.Size(model).AvailableValues);
            Configurator.Size(model).Value = "S";
            Assert.Equal(new[] { System.Tuple.Create("S", 2) }, processor.ModelChanged(model, Configurator.Size(model)));
        }

        [Fact]
        public void Processor_ForbidsArticleActionsToChangeTheModel()
        {
            var processor = new UserSelectionConfiguratorProcessor(Enumerable.Empty<ITriggeredAction>(), new IArticleAction[] { new Configurator.ClearingArticles() });
            var model = _configurator.CreateRootGraph();
            Configurator.Size(model).Value = "S";

            Assert.Throws<UserSelectionConfiguratorException>(() => processor.ModelChanged(model, Configurator.Size(model)).ToList());
        }

        [Fact]
        public void Persistence_SavesAndLoadsASelection()
        {
            var model = _configurator.CreateRootGraph();
            UserSelectionConfiguratorListHelper.UpdateCount(model, Configurator.Items(model), 3, _configurator);
            UserSelectionStructureHelper.GetChildInt(model, UserSelectionConfiguratorListHelper.GetOrderedChildren(model, Configurator.Items(model)).Last(), "Count").Value = 7;
            Configurator.Size(model).Value = "a:b;c\\";
            NewManager().Save(model, new[] { System.Tuple.Create("6ES7193-6BP00-0DA0", 1) });

            var loaded = _configurator.CreateRootGraph();
            var manager = NewManager();
            Assert.True(manager.HasSavedSelections());
            Assert.True(manager.Load(loaded, _configurator));

            Assert.Equal("a:b;c\\", Configurator.Size(loaded).Value);
            Assert.False(Configurator.Extra(loaded).HasValue);
            var items = UserSelectionConfiguratorListHelper.GetOrderedChildren(loaded, Configurator.Items(loaded)).ToList();
            Assert.Equal(new[] { "Root.Main.Items.0", "Root.Main.Items.1", "Root.Main.Items.2" }, items.Select(item => item.TreeId));
            Assert.Equal(7, UserSelectionStructureHelper.GetChildInt(loaded, items[2], "Count").Value);
            Assert.Equal("6ES7193-6BP00-0DA0", _graph.GetArticles<Article>(_device).Single().Mlfb);
        }

        [Fact]
        public void RemovingAListElement_RenumbersTheRest()
        {
            var model = _configurator.CreateRootGraph();
            var items = Configurator.Items(model);
            UserSelectionConfiguratorListHelper.UpdateCount(model, items, 3, _configurator);
            var children = UserSelectionConfiguratorListHelper.GetOrderedChildren(model, items).ToList();

            UserSelectionConfiguratorListHelper.RemoveListElement(model, items, children[0]);

            Assert.Equal(2, items.Count);
            Assert.Equal(new[] { children[1], children[2] }, UserSelectionConfiguratorListHelper.GetOrderedChildren(model, items));
            Assert.Equal("Root.Main.Items.1.Count", UserSelectionStructureHelper.GetChildInt(model, children[2], "Count").TreeId);
            Assert.Throws<UserSelectionConfiguratorException>(() => UserSelectionConfiguratorListHelper.RemoveListElement(model, items, children[0]));
        }

        [Fact]
        public void Load_AppliesWhatItCanAndReportsBadOrUnknownPairs()
        {
            _device.Properties["UserSelections"] = "Root.Main.Items:2;Root.Main.Items.1.Count:abc;Root.Main.Gone:1;Root.Main.Extra:True;";
            var model = _configurator.CreateRootGraph();

            Assert.False(NewManager().Load(model, _configurator));

            Assert.Equal(2, Configurator.Items(model).Count);
            Assert.True(Configurator.Extra(model).Value);
        }

        [Fact]
        public void Update_ReloadsOnlyWhenTheStoredSelectionChanged()
        {
            var manager = NewManager();
            var model = _configurator.CreateRootGraph();
            Configurator.Extra(model).Value = true;
            manager.Save(model, Enumerable.Empty<System.Tuple<string, int>>());

            Assert.False(manager.Update(model, _configurator));
            _device.Properties["UserSelections"] = "Root.Main.Extra:False;";
            Assert.True(manager.Update(model, _configurator));
            Assert.False(Configurator.Extra(model).Value);

            var none = UserSelectionPersistenceManager.CreateManagerWithoutPersistence(_logger, _service);
            Assert.False(none.HasSavedSelections());
            Assert.True(none.Load(model, _configurator) && none.Update(model, _configurator));
        }
    }
}
