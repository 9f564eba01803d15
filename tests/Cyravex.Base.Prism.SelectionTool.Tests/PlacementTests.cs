/*
 * Runs NetworkDevicePlacementService.FindFreeDevicePositions over devices built in a fresh graph
 * and compares one text per result against an expected string. The text gives each result's
 * placement flag, visibility, X and Y, with the results joined in the order they come back. Each
 * device gets a chosen width and a height of 200, and optionally a CPU module with one interface
 * and a networking group id, so the tests control the sizes the placement works from.
 */
using System;
using System.Linq;
using Cyravex.Base.Prism.SelectionTool.Helper;
using Cyravex.Base.Prism.SelectionTool.Services;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Xunit;

namespace Cyravex.Base.Prism.SelectionTool.Tests
{
    /// <summary>
    /// The placement the final rules ask for after every change of devices, in the logical network
    /// drawing. The devices carry the drawing sizes kept from an earlier drawing, so no graphic
    /// (WPF) has to be measured.
    /// </summary>
    public class PlacementTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own graph holding a solution
        /// with the single project "P1".
        /// </summary>
        private readonly ISolutionGraph _graph = SolutionFactory.CreateGraphWithSolutionAndProject("Solution", "P1");

        /// <summary>
        /// A null networkType leaves the device with no module or interface; a group id is set as
        /// the "NetworkingGroupId" property.
        /// </summary>
        private Device Device(string networkType, double width, string networkingGroupId = null)
        {
            var device = _graph.CreateDevice(_graph.GetProjects(_graph.GetSolution()).Single(), "D", "S7_300");
            if (networkType != null)
            {
                ArticleHelper.AddNetworkInterfaceAndPorts(_graph, _graph.CreateModule(device, "CPU"), SolutionFactory.CreateNetworkInterface("X1", networkType, 1, false), null);
            }
            device.LogicalNetworkProperties.Width = width;
            device.LogicalNetworkProperties.Height = 200;
            if (networkingGroupId != null)
            {
                device.SetProperty("NetworkingGroupId", networkingGroupId, true);
            }
            return device;
        }

        private string Place(params Device[] devices)
        {
            // Uses the logical network properties and the logical parallel image, and prints each
            // result as "Placement Visibility X Y".
            var placements = new NetworkDevicePlacementService(_graph).FindFreeDevicePositions(devices, NetworkTypes.LogicalPhysicalTypes, device => device.LogicalNetworkProperties, ImageTypes.LogicalParallel);
            return string.Join(" | ", placements.Select(placement => $"{placement.Item2.Placement} {placement.Item2.Visibility} {placement.Item2.X} {placement.Item2.Y}"));
        }

        [Fact]
        public void NewDevicesTakeTheFirstFreePlaces_RowByRow_AndPlacedOnesKeepTheirs()
        {
            // This device is marked as placed at 10,10 and keeps that position.
            var placed = Device("Profinet", 200);
            placed.LogicalNetworkProperties.X = 10;
            placed.LogicalNetworkProperties.Y = 10;
            placed.LogicalNetworkProperties.Placement = true;

            // 230 + 400 ends within the canvas width of 1000, 650 + 400 does not: the next row starts
            // 60 below the lowest device of the first.
            Assert.Equal("True True 10 10 | True True 230 10 | True True 10 270 |  False 10 10",
                Place(placed, Device("Profinet", 400), Device("Ethernet", 400), WithoutInterface()));
        }

        /// <summary>
        /// A device with no interface has its own position set to 10,10; the expected text shows it
        /// keeps that position, with an empty placement value and visibility False.
        /// </summary>
        private Device WithoutInterface()
        {
            var device = Device(null, 100);
            device.LogicalNetworkProperties.X = 10;
            device.LogicalNetworkProperties.Y = 10;
            return device;
        }

        [Fact]
        public void ANetworkingGroupIsPlacedAsOneArea_WithItsSubGroupsIndentedBelow()
        {
            var second = Device("Profinet", 100, "0.0.1.Horizontal");
            var first = Device("Profinet", 100, "0.0.0.Horizontal");
            var slave = Device("AsInterface", 100, "0.1.2.Vertical");

            // The results follow the input order: group "0.0.0" is placed at x 10, group "0.0.1"
            // at 130 (10 + 100 + 20), and the sub-group device at x 70 on the next row, y 270.
            Assert.Equal("True True 130 10 | True True 10 10 | True True 70 270", Place(second, first, slave));
            // The same group placement with ImageTypes.Normal throws a
            // NetworkConfiguratorException.
            Assert.Throws<NetworkConfiguratorException>(() => new NetworkDevicePlacementService(_graph).FindFreeDevicePositions(new[] { first }, NetworkTypes.LogicalPhysicalTypes, device => device.LogicalNetworkProperties, ImageTypes.Normal));
        }
    }
}
