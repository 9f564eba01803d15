/*
 * Exercises the navigation model with three xUnit facts: a graph that must hold its nodes before
 * it can link them and that lists a group's modules by sort value, a factory that rebuilds nodes
 * and edges from property dictionaries, and cloning of modules and groups. Each fact builds its
 * own objects, so nothing is shared between them.
 */
using System.Collections.Generic;
using System.Linq;
using IpcPromotionTool.Base.IpcPromotionTool.Navigation;
using IpcPromotionTool.Base.IpcPromotionTool.Navigation.Model;
using Xunit;

namespace IpcPromotionTool.Base.IpcPromotionTool.Tests
{
    public class NavigationTests
    {
        [Fact]
        public void NavigationGraph_ListsTheModulesOfAGroupBySort()
        {
            var graph = new NavigationGraph();
            var group = new AppModuleGroup("G", 1);
            var late = new AppModule("Late", 2, true, false);
            var early = new AppModule("Early", 1, true, true);
            // Linking before the group and modules are added as nodes throws
            // NavigationGraphException, so AddRootNode and AddNode must come first.
            Assert.Throws<NavigationGraphException>(() => graph.Add(group, late));

            graph.AddRootNode(group);
            graph.AddNode(late);
            graph.AddNode(early);
            // "Other" becomes a node but is never linked to the group.
            graph.AddNode(new AppModule("Other", 0, true, true));
            graph.Add(group, late, early);

            // Late was passed before early, yet the result follows Sort (1, then 2), so "Early"
            // comes first and the unlinked "Other" is left out.
            Assert.Equal(new[] { "Early", "Late" }, graph.GetAppModules(group).Select(module => module.ModuleId));
            // Without a group, all three module nodes count, including the unlinked "Other".
            Assert.Equal(3, graph.GetAppModules().Count());
        }

        [Fact]
        public void Factory_RebuildsElementsFromTheirProperties()
        {
            var factory = new ProductDefinitionGraphFactory();

            // Values arrive as strings: the unparseable Sort "x" must give 0, and booleans are
            // read regardless of case, as "true" and "False" show.
            var module = (AppModule)factory.CreateNode(new Dictionary<string, object> { { "Type", "AppModule" }, { "ModuleId", "M" }, { "Sort", "x" }, { "IsHeadquaterAllowed", "true" }, { "IsRegionalAllowed", "False" } });

            Assert.Equal("M", module.ModuleId);
            Assert.Equal(0, module.Sort);
            Assert.True(module.IsHeadquaterAllowed);
            Assert.False(module.IsRegionalAllowed);
            Assert.IsType<NavigationAssociation>(factory.CreateEdge(new Dictionary<string, object> { { "Type", "NavigationAssociation" } }));
            // A Type of NavigationElement is rejected, whereas AppModule and NavigationAssociation
            // are built.
            Assert.Throws<NavigationGraphException>(() => factory.CreateNode(new Dictionary<string, object> { { "Type", "NavigationElement" } }));
        }

        [Fact]
        public void ClonedElements_KeepTheirTypeAndValues()
        {
            var module = new AppModule("M", 2, true, false) { Location = NavigationItemLocations.Left };
            var group = new AppModuleGroup("G", 1) { IconName = "Icon" };

            var moduleClone = Assert.IsType<AppModule>(module.Clone());
            var groupClone = Assert.IsType<AppModuleGroup>(group.Clone());

            // A clone keeps the source's Id as well as every value, including the Location set in
            // the initializer.
            Assert.Equal(new object[] { module.Id, "M", 2, true, false, NavigationItemLocations.Left },
                new object[] { moduleClone.Id, moduleClone.ModuleId, moduleClone.Sort, moduleClone.IsHeadquaterAllowed, moduleClone.IsRegionalAllowed, moduleClone.Location });
            Assert.Equal(new object[] { group.Id, "G", 1, "Icon" }, new object[] { groupClone.Id, groupClone.GroupId, groupClone.Sort, groupClone.IconName });
        }
    }
}
