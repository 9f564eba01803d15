using System.Collections.Generic;
using System.Linq;
using Cyravex.Business.SelectionTool.Model;
using Cyravex.Business.SelectionTool.Model.Network;
using Cyravex.SelectionTool.Product.NetworkConfigurator.Core;
using Cyravex.Base.Windows.Prism.Services;
using Cyravex.ServiceLocation;
using Microsoft.Practices.Unity;
using Xunit;

namespace Cyravex.SelectionTool.Product.NetworkConfigurator.Tests
{
    /// <summary>
    /// The state the three network views (logical, physical, 24 V DC) share, over a plant graph
    /// behind the service locator. Creating a power supply and connecting networks run business
    /// commands, which wait for the solution graph app component (WPF dialogs), and the views'
    /// placement uses WPF points: tested beneath them.
    /// </summary>
    public class ConfiguratorCoreTests
    {
        // The core is one for the program and keeps the graph it was first given.
        private static readonly UnityContainer Container = new UnityContainer();
        private readonly ISolutionGraph _graph;
        private readonly ConfiguratorCore _core = ConfiguratorCore.GetInstance();
        private readonly Project _line;

        static ConfiguratorCoreTests()
        {
            Container.RegisterType<ISolutionGraph, SolutionGraph>(new ContainerControlledLifetimeManager());
            var locator = new ServiceLocatorService(Container);
            ServiceLocator.SetAction(() => locator);
        }

        public ConfiguratorCoreTests()
        {
            _graph = Container.Resolve<ISolutionGraph>();
            _graph.Clear();
            var solution = SolutionFactory.CreateSolution("Plant");
            _graph.Add(solution);
            _graph.Add(solution, _line = SolutionFactory.CreateProject("Line"));
            _core.Reset();
            _core.CurrentConfiguratorType = ConfiguratorTypes.Logical;
        }

        [Fact]
        public void EachView_ShowsItsOwnNetworks_AndListsTheDevicesNotPlacedInIt()
        {
            var plc = _graph.CreateDevice(_line, "PLC", "S7_1500");
            var hmi = _graph.CreateDevice(_line, "HMI", "Panels");
            foreach (var type in new[] { NetworkTypes.Profinet, NetworkTypes.Dc24Volt })
            {
                SolutionHelper.AddNetwork(_graph, _graph.GetSolution(), SolutionFactory.CreateNetwork(type));
            }
            plc.LogicalNetworkProperties.Placement = true;
            _core.SetZoomFactor(2);

            Assert.Equal(new[] { NetworkTypes.Profinet }, _core.GetNetworks().Select(n => n.NetworkType));
            Assert.Equal(new[] { hmi }, _core.GetOrderedNotPlacedDevices(_line));

            _core.CurrentConfiguratorType = ConfiguratorTypes.Dc24Volt;
            Assert.Equal(new[] { NetworkTypes.Dc24Volt }, _core.GetNetworks().Select(n => n.NetworkType));
            Assert.Equal(new[] { hmi, plc }, _core.GetOrderedNotPlacedDevices(_line));
            Assert.Equal(2, _core.GetZoomFactor());
        }

        [Fact]
        public void AnUnconnectedPowerSupply_IsOfferedOnlyInThe24VoltView_WithAProjectSelected()
        {
            _core.SelectedProjects.Add(_line);
            Assert.False(_core.CanCreateUnconnectedPowerSupply());

            _core.CurrentConfiguratorType = ConfiguratorTypes.Dc24Volt;
            Assert.True(_core.CanCreateUnconnectedPowerSupply());

            _core.Reset();
            Assert.False(_core.CanCreateUnconnectedPowerSupply());
        }
    
        [Fact]
        public void RemovingAnElementFromTheSelection_TellsTheViews_OnlyWhenItWasSelected()
        {
            var plc = _graph.CreateDevice(_line, "PLC", "S7_1500");
            var hmi = _graph.CreateDevice(_line, "HMI", "Panels");
            _core.SelectedObjects = new object[] { plc, hmi };
            var seen = new List<IEnumerable<object>>();
            _core.SelectedObjectsChanged += seen.Add;

            _core.RemoveSelectedIdentifiable(plc);
            _core.RemoveSelectedIdentifiable(plc);
            _core.SelectedObjectsChanged -= seen.Add;

            Assert.Equal(new object[] { hmi }, Assert.Single(seen));
            // A project has no properties view in the network configurator.
            Assert.Null(_core.CreatePropertiesViewModel(_core, _line));
        }
    }
}
