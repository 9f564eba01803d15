/*
 * Exercises the device import tree's selection. Ticking a node ticks everything under it. A parent
 * counts as selected while any child is, and as fully selected only when all its children are.
 * Tree builds a ProjectViewModel over the imported solution, refreshes it and ticks its root,
 * which is where both tests start. Node finds a node by name in the flattened tree.
 */
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.Modules.DeviceImport.ViewModel;
using Xunit;

namespace Cyravex.SelectionTool.Program.Modules.Tests
{
    /// <summary>
    /// The device import dialog's tree over an imported solution, built and ticked as its master
    /// view model does: P1 holds D1 and D2, P2 holds the group P3 with D3.
    /// </summary>
    public class DeviceImportTests
    {
        private readonly ISolutionGraph _imported = new SolutionGraph();
        private readonly Device _d3;

        public DeviceImportTests()
        {
            var solution = SolutionFactory.CreateSolution("Imported");
            _imported.Add(solution);
            var p1 = SolutionFactory.CreateProject("P1");
            var p2 = SolutionFactory.CreateProject("P2");
            var p3 = SolutionFactory.CreateProject("P3");
            _imported.Add(solution, p1);
            _imported.Add(solution, p2);
            _imported.AddProject(p2, p3);
            _imported.CreateDevice(p1, "D1", "S7_300");
            _imported.CreateDevice(p1, "D2", "S7_300");
            _d3 = _imported.CreateDevice(p3, "D3", "S7_300");
        }

        private ProjectViewModel Tree()
        {
            var tree = new ProjectViewModel(_imported, _imported.GetSolution());
            // Refresh fills the children from the graph; setting IsSelected on the root afterwards
            // ticks every node below it.
            tree.Refresh();
            tree.IsSelected = true;
            return tree;
        }

        private static BaseViewModel Node(BaseViewModel parent, string name)
        {
            // Single throws when no node or more than one node has the name.
            return parent.GetAsFlatList().Single(node => node.Name == name);
        }

        [Fact]
        public void TheWholeSolutionIsOfferedAndUntickingDevicesLeavesTheirProjectPartlyThenNotSelected()
        {
            var tree = Tree();
            // The flat list walks depth first, each parent before its children.
            Assert.Equal(new[] { "Imported", "P1", "D1", "D2", "P2", "P3", "D3" }, tree.GetAsFlatList().Select(node => node.Name));
            Assert.True(tree.GetAsFlatList().All(node => node.IsFullSelected()));
            Assert.IsType<DeviceViewModel>(Node(tree, "D1"));

            Node(tree, "D1").IsSelected = false;
            Assert.True(Node(tree, "P1").IsSelected);
            // With D1 unticked, P1 stays selected because D2 still is, but it is no longer fully
            // selected, and neither is the root.
            Assert.False(Node(tree, "P1").IsFullSelected());
            Assert.False(tree.IsFullSelected());

            Node(tree, "D2").IsSelected = false;
            // With D2 unticked as well, P1 has no selected child and turns unselected, while the
            // root stays selected through P2.
            Assert.False(Node(tree, "P1").IsSelected);
            Assert.True(tree.IsSelected);
        }

        [Fact]
        public void SelectingANestedDeviceSelectsTheGroupsAboveIt()
        {
            var tree = Tree();
            tree.IsSelected = false;
            Assert.False(tree.GetAsFlatList().Any(node => node.IsSelected));

            // Ticking D3 alone also ticks P3 and P2 above it up to the root; P1 stays unticked, so
            // the root is selected but not fully.
            tree.SelectItems(new Identifiable[] { _d3 });

            Assert.True(tree.IsParent(_d3));
            Assert.True(Node(tree, "P2").IsFullSelected());
            Assert.False(Node(tree, "P1").IsSelected);
            Assert.True(tree.IsSelected);
            Assert.False(tree.IsFullSelected());
        }
    }
}
