/*
 * Checks the recursive counts ProjectsHelper reports for a group in a SolutionGraph, and how
 * OptionsHelper shortens a path to a maximum length. Each test builds its data inline and shares
 * nothing.
 */
using System;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.SelectionTool.Program.Modules.Options;
using Cyravex.SelectionTool.Program.Modules.Options.Core;
using Cyravex.SelectionTool.Program.Modules.Projects.Helper;
using Xunit;

namespace Cyravex.SelectionTool.Program.Modules.Tests
{
    /// <summary>
    /// The counts the projects page shows for a group, and the paths the general options page
    /// shortens for display.
    /// </summary>
    public class ProjectsTests
    {
        [Fact]
        public void AGroupCountsTheDevicesAndGroupsOfAllItsNestedGroups()
        {
            // The tree: Solution holds Line and Empty; Line holds Cell and device D1; Cell holds
            // D2 and D3.
            var graph = new SolutionGraph();
            var solution = SolutionFactory.CreateSolution("Solution");
            graph.Add(solution);
            var line = SolutionFactory.CreateProject("Line");
            var cell = SolutionFactory.CreateProject("Cell");
            graph.Add(solution, line);
            graph.Add(solution, SolutionFactory.CreateProject("Empty"));
            graph.AddProject(line, cell);
            graph.CreateDevice(line, "D1", "S7_300");
            graph.CreateDevice(cell, "D2", "S7_300");
            graph.CreateDevice(cell, "D3", "S7_300");

            // Counts go through every level. The solution sees Line, Empty and Cell (3) and D1,
            // D2, D3 (3); Line sees only Cell; Cell holds no groups and two devices.
            Assert.Equal(3, ProjectsHelper.GetSubProjectsCount(graph, solution));
            Assert.Equal(3, ProjectsHelper.GetSubDevicesCount(graph, solution));
            Assert.Equal(1, ProjectsHelper.GetSubProjectsCount(graph, line));
            Assert.Equal(0, ProjectsHelper.GetSubProjectsCount(graph, cell));
            Assert.Equal(2, ProjectsHelper.GetSubDevicesCount(graph, cell));
            Assert.Throws<ArgumentNullException>(() => ProjectsHelper.UpdateBusinessState(null, null));
        }

        [Fact]
        public void ALongPathKeepsItsFirstAndLastPartsAndAsManyInnerOnesAsFit()
        {
            // A path already within the limit comes back unchanged.
            Assert.Equal(@"C:\Tool\App.exe", OptionsHelper.GetShortPath(@"C:\Tool\App.exe", 60));
            // The root and the last part stay, and inner parts are kept from the end while they
            // fit. "C:\...\Logging\LogFile.log" has 26 characters; adding "Selection Tool\" would
            // make 41, over 30.
            Assert.Equal(@"C:\...\Logging\LogFile.log", OptionsHelper.GetShortPath(@"C:\Program Files\Selection Tool\Logging\LogFile.log", 30));
            // A UNC root stays whole. "\\server\...\LogFile.log" has 24 characters; keeping
            // "Logging\" as well would make 32, over 25, so no inner part fits.
            Assert.Equal(@"\\server\...\LogFile.log", OptionsHelper.GetShortPath(@"\\server\share\Selection Tool\Logging\LogFile.log", 25));
            // A single 70-character part has no inner parts to drop, so it cannot get under 60 and
            // raises OptionsException.
            Assert.Throws<OptionsException>(() => OptionsHelper.GetShortPath(new string('x', 70), 60));
            Assert.Throws<ArgumentNullException>(() => OptionsHelper.GetShortPath(null, 60));
        }
    }
}
